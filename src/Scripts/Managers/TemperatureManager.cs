/*
 * Holds the temperature, clamped to 0..MaxTemp, and every UpdateShowTempInterval seconds sends
 * UIManager a shown value that Utility.UpdateShow updates from it. UpdateTemp plays a rising sound
 * when a change crosses a threshold upward.
 */
using System.Collections;
using UnityEngine;

public class TemperatureManager : SingletonBehavior<TemperatureManager> {
  public const int FULL_TEMP_DELTA = 2;
  public const int HALF_TEMP_DELTA = 1;
  private int m_currentTemp;
  private int m_showTemp;
  public float UpdateShowTempInterval = 0.05f;
  public float CoolDownInterval = 0.05f;
  public int MaxTemp = 20;

  public int CurrentTemp {
    get {
      return m_currentTemp;
    }
    private set {
      m_currentTemp = value;
    }
  }

  private void Awake() {
    CurrentTemp = 0;
    m_showTemp = CurrentTemp;
  }

  private void Start() {
    StartCoroutine(UpdateShowTemp());
  }

  private IEnumerator UpdateShowTemp() {
    while (true) {
      Utility.UpdateShow(ref m_showTemp, CurrentTemp);
      SingletonBehavior<UIManager>.Instance.DisplayTemp = m_showTemp;
      yield return new WaitForSeconds(UpdateShowTempInterval);
    }
  }

  // positive for temp increase, negative for temp reduce
  public void UpdateTemp(int delta) {
    if (SingletonBehavior<AudioManager>.Instance != null) {
      int id = -1, i = 0;
      // id is the index, in enumeration order, of the first threshold this change reaches. A
      // MaxTemp crossing with no threshold crossed uses the threshold count instead: with three
      // thresholds, going from 18 to 20 plays sound 3. Falling changes never match.
      foreach (var kv in FlammableObjectControl.TempThresholds) {
        if (CurrentTemp < kv.Value && CurrentTemp + delta >= kv.Value) {
          id = i;
          break;
        }
        ++i;
      }
      if (CurrentTemp < MaxTemp && CurrentTemp + delta >= MaxTemp) {
        id = i;
      }
      if (id >= 0) {
        SingletonBehavior<AudioManager>.Instance.PlayTempUpSound(id);
      }
    }
    CurrentTemp += delta;
    // Clamping comes after the sound check, so SetTemp(30) still plays the MaxTemp sound and
    // stores MaxTemp.
    CurrentTemp = Mathf.Clamp(CurrentTemp, 0, MaxTemp);
  }

  public void ClearTemp() {
    UpdateTemp(-CurrentTemp);
  }

  public void SetTemp(int temp) {
    UpdateTemp(temp - CurrentTemp);
  }
}
