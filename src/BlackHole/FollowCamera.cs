/*
 * Moves a camera rig onto a tracked transform each frame and sets the child camera's offset, tilt,
 * field of view and shadow distance for the default view, the play view and each hole level.
 * SceneCamera is only looked up in DefaultSetting, so it must run before PlaySetting,
 * ChangeDistance or ActiveGrey, which use it directly.
 */
using System.Globalization;
using DG.Tweening;
using KEngine;
using UnityEngine;
namespace BlackHole {
    public class FollowCamera : MonoBehaviour {
        public Camera SceneCamera { get; private set; }
        public Transform TrPlayer;
        
        void Update()
        {
            if (TrPlayer != null)
            {
                // Only position follows; the rig's rotation is left as set.
                this.transform.position = TrPlayer.position;
            }
            
        }

        public void DefaultSetting()
        {
            // Clears finished tweens, and below kills the camera's running moves, so they cannot
            // finish on top of the reset view.
            DOTween.ClearCachedTweens();
            this.transform.position = new Vector3(55, 0, 39);
            this.transform.localScale = Vector3.one;
            QualitySettings.shadowDistance = 100;

            if (SceneCamera == null)
            {
                SceneCamera = this.gameObject.GetComponentInChildren<Camera>();
            }
            DOTween.Kill(SceneCamera.transform);
            SceneCamera.transform.localPosition = new Vector3(0, 25, -25);
            SceneCamera.fieldOfView = 60;
            SceneCamera.transform.localEulerAngles = new Vector3(45, 0, 0);
            ActiveGrey(false);
        }

        public void PlaySetting()
        {
            // The 0.75 rig scale also shrinks the camera's local offset, so 17.23 up and 13 back
            // become about 12.9 and 9.75 relative to the rig.
            this.transform.localScale = Vector3.one * 0.75f;
            QualitySettings.shadowDistance = 60;
            SceneCamera.transform.localPosition = new Vector3(0, 17.23f, -13);
            SceneCamera.transform.localEulerAngles = new Vector3(55, 0, 0);
        }

        public void ChangeDistance(int level)
        {
            // An unknown level changes nothing. Columns 1 and 2 are the local y and z, column 3
            // the x tilt and column 4 the field of view, parsed with the invariant culture so a
            // '.' decimal reads the same under any locale.
            if (!ConfigMgr.CameraConfig.TryGetValue(level.ToString(), out var values))
                return;

            Vector3 moveToPostion = new Vector3(0, float.Parse(values[1], CultureInfo.InvariantCulture), float.Parse(values[2], CultureInfo.InvariantCulture));
            SceneCamera.transform.DOLocalMove(moveToPostion, 0.3f).SetEase(Ease.OutExpo);
            Vector3 rotateToVec = new Vector3(float.Parse(values[3], CultureInfo.InvariantCulture), 0, 0);
            SceneCamera.transform.DORotate(rotateToVec, 0.2f).SetEase(Ease.Linear);
            SceneCamera.fieldOfView = float.Parse(values[4], CultureInfo.InvariantCulture);
            // Shadow distance grows 20 per level: level 3 gives 120.
            QualitySettings.shadowDistance = 20 * level + 60;
        }

        public void ActiveGrey(bool state)
        {
            // Requires a GreyShaderController on the camera's object.
            SceneCamera.gameObject.GetComponent<GreyShaderController>().enabled = state;
        }
    }
}
