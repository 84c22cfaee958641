using UnityEngine;

// A fire sprite flying to a point of the screen, removed when there
public class FireSpriteControl : MonoBehaviour
{
    public const float EPS = 0.01f;

    public Vector3 TargetPos;       // screen point, pixels from the bottom left
    public float Speed = 10f;       // world units per second

    #region Base MonoBehaviour Method
    void Update()
    {
        Vector3 target = Camera.main.ScreenToWorldPoint(TargetPos);
        target.z = transform.position.z;
        transform.position = Vector3.MoveTowards(transform.position, target, Speed * Time.deltaTime);
        if (Vector3.Distance(transform.position, target) < EPS)
        {
            Destroy(gameObject);
        }
    }
    #endregion
}
