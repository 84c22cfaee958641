/// <summary>
/// Serves as the key for TextManager's link table. Two models are equal when Type and Condition
/// match, and the hash XORs both, so a newly built model finds the stored entry. Changing Type or
/// Condition on a model already used as a key breaks its lookup.
/// </summary>
public class TextModel {
  private TextType m_type;
  private int m_condition;

  public TextModel() : this(TextType.SpecialObject, 0) { }

  public TextModel(TextType type, int condition) {
    m_type = type;
    m_condition = condition;
  }

  public TextType Type {
    get {
      return m_type;
    }
    set {
      m_type = value;
    }
  }

  public int Condition {
    get {
      return m_condition;
    }
    set {
      m_condition = value;
    }
  }

  public override bool Equals(object other) {
    TextModel o = other as TextModel;
    if (o == null) {
      return false;
    }
    return Equals(o);
  }

  private bool Equals(TextModel other) {
    return other.Type == Type && other.Condition == Condition;
  }

  public override int GetHashCode() {
    return Type.GetHashCode() ^ Condition.GetHashCode();
  }
}
