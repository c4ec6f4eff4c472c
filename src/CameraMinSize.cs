/*
 * Keeps an orthographic camera wide enough to show at least the reference resolution's width.
 * Start records the authored orthographic size, and LateUpdate re-fits the size every frame. The
 * size only grows from the authored one and never shrinks below it. Each fit also draws a debug
 * frame around the reference area.
 */
using UnityEngine;


[RequireComponent(typeof(Camera))]
public class CameraMinSize : MonoBehaviour {

    float cameraStartSize;
    public Vector2 referenceResolution = new Vector2(1280f, 720f);

    void Start() {
        // The authored size must be read before MaintainSize runs, because MaintainSize overwrites
        // orthographicSize and every later fit is based on this cached value.
        cameraStartSize = GetComponent<Camera>().orthographicSize;
        MaintainSize();
    }

    void LateUpdate() {
        MaintainSize();
    }

    void MaintainSize() {

        Camera cachedCamera = GetComponent<Camera>();

        // This is the half-width that the reference aspect needs at the authored height. For
        // example, start size 5 at 1280x720 gives 5 * 1280 / 720 = 8.889.
        float minSizeFit = (cameraStartSize * referenceResolution.x) / referenceResolution.y;

        // Using the current aspect of 4:3 and start size 5: xSize = max(8.889, 6.667) = 8.889,
        // which gives height 8.889 / 1.333 = 6.667, so the camera zooms out. At 21:9, xSize =
        // max(8.889, 11.667) = 11.667, which gives height 5, so the authored size stays.
        float xSize = Mathf.Max(minSizeFit, cameraStartSize * cachedCamera.aspect);
        float yMatchXMinOK = xSize / cachedCamera.aspect;

        cachedCamera.orthographicSize = Mathf.Max(cameraStartSize, yMatchXMinOK);
        DrawDebugFrustum();
    }


    /// <summary>
    /// Extention of http://wiki.unity3d.com/index.php/DrawCamera
    /// Draws a debug frame near the camera's near clip plane showing the area of the reference resolution at the current orthographic size.
    /// </summary>
    public void DrawDebugFrustum() {
        Camera camera = GetComponent<Camera>();

        float oSize = camera.orthographicSize;
        float fWidth = (referenceResolution.x * oSize) / referenceResolution.y;
        // The frame is placed just past the near plane, offset by 1% of the clip range so it is
        // not clipped.
        float nearCorrection = camera.nearClipPlane + .01f * (camera.farClipPlane - camera.nearClipPlane);
        Vector3 camOrigin = transform.position + (transform.forward * nearCorrection);
        // These are half-extents: a width at the reference aspect and the current half-height,
        // centred on camOrigin.
        Vector3 Wradius = transform.right * fWidth;
        Vector3 Hradius = transform.up * oSize;

        // Counter Clockwise
        Debug.DrawLine(camOrigin + Wradius + Hradius, camOrigin + Wradius - Hradius, Color.blue);
        Debug.DrawLine(camOrigin + Wradius - Hradius, camOrigin - Wradius - Hradius, Color.blue);
        Debug.DrawLine(camOrigin - Wradius - Hradius, camOrigin - Wradius + Hradius, Color.blue);
        Debug.DrawLine(camOrigin - Wradius + Hradius, camOrigin + Wradius + Hradius, Color.blue);

    }
}
