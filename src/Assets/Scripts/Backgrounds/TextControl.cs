using UnityEngine;

public class TextControl : MonoBehaviour 
{
    public SpecialObjectTextType Type;
    public float ShowTime = 4f;

    // Use this for initialization
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Shows the special-object text each time a burning flammable enters, at low priority for
    /// ShowTime seconds. None turns this off. A UIManager instance must exist.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col)
    {
        if (Type != SpecialObjectTextType.None && col.gameObject.tag.Equals("Flammable"))
        {
            // check flammable part
            FlammableObjectControl flammable = col.gameObject.GetComponent<FlammableObjectControl>();
            // apply to flammable
            if (flammable != null && flammable.CurrentState.Equals(FlammableStates.ONFIRE))
            {
                // Special object text
                TextModel textModel = new TextModel(TextType.SpecialObject, (int)Type);
                SingletonBehavior<UIManager>.Instance.ShowText(
                    TextManager.GetTextIds(textModel, false), ShowTime, Priority.Low);
            }
        }
    }
}
