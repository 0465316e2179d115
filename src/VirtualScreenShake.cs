/*
 * After Cinemachine's Aim stage, rotates the ScreenShake offset into the camera's final
 * orientation. It then adds the result to both the look-at reference and the position correction.
 */
using Cinemachine;
using UnityEngine;

public class VirtualScreenShake : CinemachineExtension
{
    private CinemachineVirtualCamera vCam;
    protected override void PostPipelineStageCallback(CinemachineVirtualCameraBase vcam, CinemachineCore.Stage stage, ref CameraState state, float deltaTime)
    {
        if(stage== CinemachineCore.Stage.Aim)
        {
            Vector3 shake = ScreenShake.instance.GetOffset();
            Vector3 worldshake = state.FinalOrientation * shake;

            state.ReferenceLookAt += worldshake;
            state.PositionCorrection += worldshake;
        }
    }
}
