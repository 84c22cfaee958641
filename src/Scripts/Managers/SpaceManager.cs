/*
 * Runs the end-of-space sequence once. SpaceFinished starts a chain of coroutines that first waits
 * WAIT_TIME seconds. Over LOCKING_TIME it then locks all flammable objects and eases the camera
 * margin and the horizontal speed of burning objects to zero. Over STOP_TIME it stops them fully
 * while moving a spawned sun under them, and finally shows the Universe text for MAX_SPACE_HEIGHT.
 * IsStopping and HasStopped expose these stages, and ReturnHome saves the score and return count
 * before reloading the main scene flagged as a return.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpaceManager : SingletonBehavior<SpaceManager> {
  public const float WAIT_TIME = 5f;
  public const float LOCKING_TIME = 3f;
  public const float STOP_TIME = 4f;
  private bool m_isSpaceFinished;
  private bool m_isStopping;
  private bool m_hasStopped;

  public bool IsStopping { get { return m_isStopping; } }
  public bool HasStopped { get { return m_hasStopped; } }

  public GameObject SunPrefab;
  public Vector3 SunOffset = new Vector3(0, -230, 0);

  protected override void Awake() {
    base.Awake();
    m_isSpaceFinished = false;
    m_isStopping = false;
    m_hasStopped = false;
  }

  private void Update() {

  }

  public void ReturnHome() {
    SingletonBehavior<ScoreManager>.Instance.SaveScore();
    TextManager.CurrentReturnTimes++;
    PlayerPrefs.SetInt(TextManager.RETURN_CNT, TextManager.CurrentReturnTimes);
    // Storing 0 makes ScoreManager's next Awake restore the saved score and set IsFromDeath false,
    // so TextManager shows the return set.
    PlayerPrefs.SetInt(ScoreManager.DEATH_CHECK, 0);
    SingletonBehavior<SceneManager>.Instance.ChangeScene(SceneManager.MAIN_SCENE, true, true);
  }

  public void SpaceFinished() {
    // The flag keeps repeated calls from starting the sequence more than once.
    if (!m_isSpaceFinished) {
      m_isSpaceFinished = true;
      StartCoroutine(Waiting());
    }
  }

  private IEnumerator Waiting() {
    yield return new WaitForSeconds(WAIT_TIME);
    StartCoroutine(Locking());
  }

  private IEnumerator Locking() {
    List<FlammableObjectControl> onfireObjs = SingletonBehavior<FlammableManager>.Instance.GetOnFireObjects();
    foreach (FlammableObjectControl ofo in onfireObjs) {
      if (ofo == null) {
        continue;
      }
      ofo.MovementLock = FlammableObjectControl.ALL_LOCK;
    }
    List<FlammableObjectControl> flammableObjs = SingletonBehavior<FlammableManager>.Instance.GetFlammableObject();
    foreach (FlammableObjectControl fo in flammableObjs) {
      if (fo == null) {
        continue;
      }
      fo.MovementLock = FlammableObjectControl.ALL_LOCK;
    }
    float currentTime = 0f;
    float startMargin = SingletonBehavior<CameraManager>.Instance.MarginPercentX;
    // The factor currentTime / LOCKING_TIME grows from near 0 to 1, and each frame lerps from the
    // already reduced velocity, so the damping compounds; at 1.5 s, for example, each frame keeps
    // half the remaining x speed. The loop ends one frame past LOCKING_TIME, and the velocities
    // are then set exactly to 0 below.
    while (currentTime <= LOCKING_TIME) {
      currentTime += Time.deltaTime;
      SingletonBehavior<CameraManager>.Instance.MarginPercentX = Mathf.Lerp(startMargin, 0f, currentTime / LOCKING_TIME);
      onfireObjs = SingletonBehavior<FlammableManager>.Instance.GetOnFireObjects();
      foreach (FlammableObjectControl ofo in onfireObjs) {
        if (ofo == null) {
          continue;
        }
        Vector3 v = ofo.rigidbody2D.velocity;
        v.x = Mathf.Lerp(v.x, 0f, currentTime / LOCKING_TIME);
        ofo.rigidbody2D.velocity = v;
      }
      yield return null;
    }
    SingletonBehavior<CameraManager>.Instance.MarginPercentX = 0f;
    onfireObjs = SingletonBehavior<FlammableManager>.Instance.GetOnFireObjects();
    foreach (FlammableObjectControl ofo in onfireObjs) {
      if (ofo == null) {
        continue;
      }
      Vector3 v = ofo.rigidbody2D.velocity;
      v.x = 0f;
      ofo.rigidbody2D.velocity = v;
    }
    StartCoroutine(Stopping());
  }

  private IEnumerator Stopping() {
    m_isStopping = true;
    SingletonBehavior<FlammableManager>.Instance.UnflamAll();
    float currentTime = 0f;
    GameObject sun = Instantiate(SunPrefab) as GameObject;
    sun.transform.parent = transform;
    List<FlammableObjectControl> onfireObjs = SingletonBehavior<FlammableManager>.Instance.GetOnFireObjects();
    foreach (FlammableObjectControl ofo in onfireObjs) {
      if (ofo == null) {
        continue;
      }
      // With several burning objects, the last non-null one sets the start point at 0.3 of
      // SunOffset, which is 69 units below it for the default offset.
      sun.transform.position = ofo.transform.position + SunOffset * 0.3f;
    }
    Vector3 startPosition = sun.transform.position;
    while (currentTime <= STOP_TIME) {
      currentTime += Time.deltaTime;
      onfireObjs = SingletonBehavior<FlammableManager>.Instance.GetOnFireObjects();
      foreach (FlammableObjectControl ofo in onfireObjs) {
        if (ofo == null) {
          continue;
        }
        ofo.rigidbody2D.velocity = Vector2.Lerp(ofo.rigidbody2D.velocity, Vector2.zero, currentTime / STOP_TIME);
        ofo.rigidbody2D.angularVelocity = Mathf.Lerp(ofo.rigidbody2D.angularVelocity, 0f, currentTime / STOP_TIME);
        // The sun lerps from a fixed start toward the full offset under the object instead of
        // compounding like the velocities, so once the factor reaches 1 it sits exactly at the
        // target.
        sun.transform.position = Vector3.Lerp(startPosition, ofo.transform.position + SunOffset, currentTime / STOP_TIME);
      }
      yield return null;
    }
    onfireObjs = SingletonBehavior<FlammableManager>.Instance.GetOnFireObjects();
    foreach (FlammableObjectControl ofo in onfireObjs) {
      if (ofo == null) {
        continue;
      }
      ofo.rigidbody2D.velocity = Vector2.zero;
      ofo.rigidbody2D.angularVelocity = 0f;
      sun.transform.position = ofo.transform.position + SunOffset;
    }
    m_hasStopped = true;
    // Passes the whole list, so every line of the set is shown for STOP_TIME at high priority.
    TextModel model = new TextModel(TextType.Universe, FlammableManager.MAX_SPACE_HEIGHT);
    SingletonBehavior<UIManager>.Instance.ShowText(TextManager.GetTextIds(model, true), STOP_TIME, Priority.High);
  }
}
