/*
 * Overwrites a Cinemachine brain's settings with the values configured here when Manipulate is
 * called. Only the default blend is backed up, at Start and whenever SetTargetBrain switches
 * brains. RestoreBrainBackup, or switching brains, puts that blend back.
 */
using UnityEngine;
using UnityEngine.Events;
using Cinemachine;


public class CinemachineBrainManipulator : MonoBehaviour
{
	public CinemachineBrain TargetBrain;

	[Header("New setup")]
	public bool ShowDebugText;
	public bool ShowCameraFrustum;
	public Transform WorldUpOverride;
	public CinemachineBrain.UpdateMethod UpdateMethod = CinemachineBrain.UpdateMethod.SmartUpdate;
	public CinemachineBlendDefinition BlendDefinition;
	public CinemachineBlenderSettings CustomBlends;
	public UnityEvent CameraCutEvent;
	public UnityEvent CameraActivatedEvent;

	private CinemachineBlendDefinition Backup;
	private float BlendSpeedBackup;

	void Start ()
	{
		BackupBrain();
	}


	public void SetTargetBrain (CinemachineBrain targetBrain)
	{
		if (TargetBrain != null)
		{
			// The old brain gets its default blend back before the reference moves to the new
			// brain.
			TargetBrain.m_DefaultBlend = Backup;
		}

		TargetBrain = targetBrain;
		BackupBrain();
	}

	public void Manipulate ()
	{
		TargetBrain.m_ShowDebugText = ShowDebugText;
		TargetBrain.m_ShowCameraFrustum = ShowCameraFrustum;
		TargetBrain.m_WorldUpOverride = WorldUpOverride;
		TargetBrain.m_UpdateMethod = UpdateMethod;
		TargetBrain.m_DefaultBlend = BlendDefinition;
		TargetBrain.m_CustomBlends = CustomBlends;
		// UnityEvent is a class, so the brain and this component end up sharing the same event
		// objects.
		TargetBrain.m_CameraCutEvent = CameraCutEvent;
		TargetBrain.m_CameraActivatedEvent = CameraActivatedEvent;
	}

	/// <summary>
	/// Only the default blend is restored; the other fields that Manipulate set keep their new
	/// values.
	/// </summary>
	public void RestoreBrainBackup ()
	{
		if (TargetBrain != null)
		{
			TargetBrain.m_DefaultBlend = Backup;
		}
	}


	private void BackupBrain () 
	{
		if (TargetBrain != null)
		{
			Backup = TargetBrain.m_DefaultBlend;

		}
	}
}
