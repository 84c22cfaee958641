/*
 * Scales this object with the main camera's zoom, keeping its local scale proportional to
 * orthographicSize over CameraManager.DEFAULT_SIZE, starting from DefaultScale at factor 1.
 */
using UnityEngine;

public class FollowCameraSize : MonoBehaviour
{
    public const float EPS = 1e-6f;
    public Vector3 DefaultScale = Vector3.one;
    private Camera m_mainCamera;
    private float m_currentScale;
    private void Awake() {
        this.m_currentScale = 1f;
        this.transform.localScale = this.m_currentScale * this.DefaultScale;
    }
    // Use this for initialization
    private void Start() {
    }

    // Update is called once per frame
    private void Update() {
        if(m_mainCamera == null) {
            this.m_mainCamera = Camera.main;
        }

        if(this.m_mainCamera != null) {
            float changedScale = m_mainCamera.orthographicSize / CameraManager.DEFAULT_SIZE;
            // Near-zero factors are skipped so m_currentScale never becomes zero, because the next
            // rescale divides by it.
            if(changedScale > EPS && Mathf.Abs(changedScale - this.m_currentScale) > EPS) {
                // Dividing out the old factor makes the change relative: going from factor 1 to 2
                // doubles the current scale.
                this.transform.localScale = this.transform.localScale / this.m_currentScale * changedScale;
                this.m_currentScale = changedScale;
            }
        }
    }
}
