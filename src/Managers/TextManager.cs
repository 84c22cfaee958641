/*
 * Holds the game's text lines by numeric id, plus a table that maps a TextModel (a type and a
 * condition) to the ids that may be shown for it. One second after start it shows either the death
 * set or the return set, chosen by ScoreManager.IsFromDeath and by the static death or return
 * count. CheckSpaceText shows one random line when the player reaches a listed height. Lookups
 * depend on TextModel's value equality, so a newly built model finds the table entry with the same
 * type and condition. The return count persists in PlayerPrefs under RETURN_CNT, and SpaceManager
 * increments and saves it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TextManager : SingletonBehavior<TextManager> {
  public const string RETURN_CNT = "Return";
  public const float START_WAIT_TIME = 1f;
  private static Dictionary<int, string> m_texts = new Dictionary<int, string> {
      { 100, "Left & right to roll." },
      { 101, "Up to jump." },
      { 102, "Jumping too quickly burns you out, so jump carefully!" },
      { 103, "That's right. Burn everything." },
      { 104, "Someone wise once told me..." },
      { 105, "...practice makes perfect." },
      { 106, "We wanted to tell you something..." },
      { 107, "...but we can't seem to remember what it was." },
      { 108, "Oh yeah!" },
      { 109, "So..." },
      { 110, "You've burnt out 10 times this run." },
      { 111, "10 times. Not too shabby." },
      { 112, "We just wanted to let you know..." },
      { 113, "...you've burnt out 15 times, and you're still at it." },
      { 114, "Burn burn burn." },
      { 115, "Ok, you know the drill." },
      { 116, "Yeah, you'll burn out a lot. Don't think about it too much." },
      { 117, "You can jump in the air to double-jump." },
      { 118, "..." },
      { 119, "We have always wondered about other stars." },
      { 120, "They are just burning balls of fire." },
      { 121, "Not unlike you, little light?" },
      { 200, "..." },
      { 201, "..." },
      { 202, "Hi there." },
      { 203, "We shall call you 'little light.'" },
      { 301, "At least not everyone gets their furniture from the same place." },
      { 302, "Some of these things are not like the others." },
      { 303, "Old memories."},
      { 304, "Fragments of iteration, little light."},
      { 350, "Winter is coming, little light." },
      { 351, "You know nothing, little light." },
      { 352, "The things you do for love." },
      { 353, "It's the fire that lives on. It's all that lives on." },
      { 354, "Turn away, and burn brightest." },
      { 355, "Burn them all." },
      { 356, "We don’t see things as they are; we see them as we are." },
      { 357, "Merry Winter's Solstice." },
      { 400, "Don't drink the water!" },
      { 401, "Fire and water don't mix!" },
      { 402, "Um, that's water." },
      { 403, "Maybe try avoiding the water." },
      { 404, "Nice try, but water douses flames, FYI." },
      { 801, "It's colder out here." },
      { 802, "It's darker out here." },
      { 803, "That's right, head that way." },
      { 811, "You're getting warmer." },
      { 812, "Don't be afraid." },
      { 813, "You won't get lost." },
      { 821, "Just keep heading my way." },
      { 822, "You know where you're going now." },
      { 823, "Follow my light." },
      { 831, "Nothing can stop you now." },
      { 901, "Hello, little light." },
      { 902, "We're glad you could come all this way." },
      { 903, "Before you join us," },
      { 904, "Tell us all your stories..." }
    };
  /// <summary>
  /// Keys with condition -1 are the fallback used when no entry matches the exact count. The Death
  /// fallback list is empty, so no message follows a death count that has no entry of its own.
  /// Universe conditions are heights checked by CheckSpaceText.
  /// </summary>
  private static Dictionary<TextModel, List<int>> m_textLinks = new Dictionary<TextModel, List<int>> {
      { new TextModel(TextType.Death, -1) , new List<int>() },
      { new TextModel(TextType.Death, 0) , new List<int>{ 100, 101, 102 } },
      { new TextModel(TextType.Death, 1) , new List<int>{ 100, 101, 102 } },
      { new TextModel(TextType.Death, 2) , new List<int>{ 100, 101, 102 } },
      { new TextModel(TextType.Death, 3) , new List<int>{ 115, 100, 101, 102 } },
      { new TextModel(TextType.Death, 4) , new List<int>{ 103 } },
      { new TextModel(TextType.Death, 5) , new List<int>{ 104, 105 } },
      { new TextModel(TextType.Death, 7) , new List<int>{ 106, 107, 108, 100, 101, 102 } },
      { new TextModel(TextType.Death, 10), new List<int>{ 109, 110, 111 } },
      { new TextModel(TextType.Death, 15), new List<int>{ 112, 113, 114 } },
      { new TextModel(TextType.Death, 20), new List<int>{ 118, 119, 120, 121 } },
      { new TextModel(TextType.Return, -1), new List<int>{ 200 } },
      { new TextModel(TextType.Return, 1), new List<int>{ 200, 201, 202, 203 } },
      { new TextModel(TextType.SpecialObject, 1), new List<int>{ 301, 302 } },
      { new TextModel(TextType.SpecialObject, 2), new List<int>{ 350, 351, 352, 353, 354, 355 } },
      { new TextModel(TextType.SpecialObject, 3), new List<int>{ 356 } },
      { new TextModel(TextType.SpecialObject, 4), new List<int>{ 117 } },
      { new TextModel(TextType.SpecialObject, 5), new List<int>{ 400, 401, 402, 403, 404 } },
      { new TextModel(TextType.SpecialObject, 6), new List<int>{ 357 } },
      { new TextModel(TextType.Universe, 10), new List<int>{ 801, 802, 803 } },
      { new TextModel(TextType.Universe, 25), new List<int>{ 811, 812, 813 } },
      { new TextModel(TextType.Universe, 35), new List<int>{ 821, 822, 823 } },
      { new TextModel(TextType.Universe, 45), new List<int>{ 831 } },
      { new TextModel(TextType.Universe, 50), new List<int>{ 901, 902, 903 } }
    };
  /// <summary>
  /// CurrentDeathTimes is only read in this class. CurrentReturnTimes is also reloaded from
  /// PlayerPrefs in Awake.
  /// </summary>
  public static int CurrentDeathTimes = 0;
  public static int CurrentReturnTimes = 0;

  public static bool ExistsText(int id) {
    return m_texts.ContainsKey(id);
  }

  /// <summary>
  /// Returns null rather than throwing for an unknown id.
  /// </summary>
  public static string GetText(int id) {
    if (m_texts.ContainsKey(id)) {
      return m_texts[id];
    }
    return null;
  }

  /// <summary>
  /// A missing key and an empty list both give a new empty list. With wholeList the table's own
  /// list object is returned, so a caller that changes it changes the table. Otherwise one id is
  /// picked at random: for example, Death 3 holds four ids, and Random.Range(0, 4) yields an index
  /// from 0 to 3 because the int upper bound is exclusive.
  /// </summary>
  public static List<int> GetTextIds(TextModel model, bool wholeList = false) {
    if (m_textLinks.ContainsKey(model) && m_textLinks[model].Count > 0) {
      if (wholeList) {
        return m_textLinks[model];
      }
      int index = Random.Range(0, m_textLinks[model].Count);
      List<int> ids = new List<int>();
      ids.Add(m_textLinks[model][index]);
      return ids;
    }
    return new List<int>();
  }

  protected override void Awake() {
    base.Awake();
    // Without a stored value, the static count keeps whatever it already holds.
    if (PlayerPrefs.HasKey(RETURN_CNT)) {
      CurrentReturnTimes = PlayerPrefs.GetInt(RETURN_CNT);
    }
  }

  protected override void Start() {
    base.Start();
    StartCoroutine(ShowingStartMsg());
  }

  private IEnumerator ShowingStartMsg() {
    yield return new WaitForSeconds(START_WAIT_TIME);
    TextModel model;
    // Example: with CurrentDeathTimes 6 there is no Death 6 entry, so the condition falls back to
    // -1 and an empty list is shown. With CurrentReturnTimes 0, the Return -1 entry gives id 200.
    if (SingletonBehavior<ScoreManager>.Instance.IsFromDeath) {
      model = new TextModel(TextType.Death, CurrentDeathTimes);
      if (!m_textLinks.ContainsKey(model)) {
        model.Condition = -1;
      }
    } else {
      model = new TextModel(TextType.Return, CurrentReturnTimes);
      if (!m_textLinks.ContainsKey(model)) {
        model.Condition = -1;
      }
    }
    // The whole list is passed rather than one random pick, so every line of the set goes to
    // UIManager.
    SingletonBehavior<UIManager>.Instance.ShowText(GetTextIds(model, true), UIManager.DEFAULT_TEXT_TIME, Priority.High);
  }

  public void CheckSpaceText(int height) {
    // Heights at or above MAX_SPACE_HEIGHT are left to SpaceManager, which shows the full list for
    // that height when it stops. Here only exact listed heights, such as 10 or 25, show a line.
    if (height >= FlammableManager.MAX_SPACE_HEIGHT) {
      return;
    }
    TextModel model = new TextModel(TextType.Universe, height);
    if (m_textLinks.ContainsKey(model)) {
      SingletonBehavior<UIManager>.Instance.ShowText(GetTextIds(model), UIManager.SPACE_TEXT_TIME, Priority.Median);
    }
  }

  [ContextMenu("Clear Return Times")]
  public void ClearReturnTimes() {
    // Only the stored value is reset. CurrentReturnTimes in memory keeps its count until a later
    // Awake reads the stored 0.
    PlayerPrefs.SetInt(RETURN_CNT, 0);
  }
}
