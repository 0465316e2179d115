// Stand-in for the Cinemachine camera plug-in: virtual cameras whose state runs through the extensions on their
// GameObject stage by stage, and a brain that puts the live virtual camera's result on its own camera.
using UnityEngine;

namespace Cinemachine
{
    public struct CameraState
    {
        public Vector3 RawPosition;
        public Quaternion RawOrientation;
        public Vector3 ReferenceLookAt;
        public Vector3 PositionCorrection;
        public Quaternion OrientationCorrection;

        public Vector3 FinalPosition => RawPosition + PositionCorrection;
        public Quaternion FinalOrientation => RawOrientation * OrientationCorrection;
    }

    public sealed class CinemachineCore
    {
        public enum Stage { Body = 0, Aim = 1, Noise = 2, Finalize = 3 }
    }

    public abstract class CinemachineVirtualCameraBase : MonoBehaviour
    {
        public int Priority = 10;
        public Transform LookAt;

        // Builds the state from this object's transform, then lets every enabled extension on it adjust each stage.
        public CameraState UpdateCameraState(float deltaTime)
        {
            var state = new CameraState
            {
                RawPosition = transform.position,
                RawOrientation = transform.rotation,
                ReferenceLookAt = LookAt != null ? LookAt.position : transform.position + transform.forward,
                OrientationCorrection = Quaternion.identity
            };
            CinemachineExtension[] extensions = GetComponents<CinemachineExtension>();
            for (var stage = CinemachineCore.Stage.Body; stage <= CinemachineCore.Stage.Finalize; stage++)
            {
                foreach (CinemachineExtension extension in extensions)
                {
                    if (extension.enabled)
                        extension.InvokePostPipelineStageCallback(this, stage, ref state, deltaTime);
                }
            }
            return state;
        }
    }

    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
    }

    public abstract class CinemachineExtension : MonoBehaviour
    {
        protected abstract void PostPipelineStageCallback(CinemachineVirtualCameraBase vcam, CinemachineCore.Stage stage, ref CameraState state, float deltaTime);

        public void InvokePostPipelineStageCallback(CinemachineVirtualCameraBase vcam, CinemachineCore.Stage stage, ref CameraState state, float deltaTime)
        {
            PostPipelineStageCallback(vcam, stage, ref state, deltaTime);
        }
    }

    // On the real camera: each frame the active, enabled virtual camera of highest priority drives this transform.
    public class CinemachineBrain : MonoBehaviour
    {
        public CinemachineVirtualCameraBase ActiveVirtualCamera { get; private set; }

        void LateUpdate()
        {
            ActiveVirtualCamera = null;
            foreach (CinemachineVirtualCameraBase vcam in FindObjectsOfType<CinemachineVirtualCameraBase>())
            {
                if (vcam.isActiveAndEnabled && (ActiveVirtualCamera == null || vcam.Priority > ActiveVirtualCamera.Priority))
                    ActiveVirtualCamera = vcam;
            }
            if (ActiveVirtualCamera == null)
                return;
            CameraState state = ActiveVirtualCamera.UpdateCameraState(Time.deltaTime);
            transform.position = state.FinalPosition;
            transform.rotation = state.FinalOrientation;
        }
    }
}
