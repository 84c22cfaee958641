using UnityEngine;

// Draws a texture over the whole screen at an opacity (the scene fade)
public class DrawTextureWithOpacity : MonoBehaviour
{
    public Texture DrawTexture;
    public float Alpha;

    #region Base MonoBehaviour Method
    void OnGUI()
    {
        if (Alpha > 0f && DrawTexture != null)
        {
            GUI.matrix = Matrix4x4.identity;
            Color oldColor = GUI.color;
            Color color = oldColor;
            color.a = Mathf.Clamp01(Alpha);
            GUI.color = color;
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), DrawTexture);
            GUI.color = oldColor;
        }
    }
    #endregion
}
