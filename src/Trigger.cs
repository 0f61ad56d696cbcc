/*
 * Holds the settings for one trigger action as a serializable data class with no behaviour: _Type
 * picks the action, and the Header attributes group each action's fields in the inspector.
 */
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.UI;
using UnityEngine.Events;

    [System.Serializable]
    public class Trigger
    {
        public GameObject Selected;
        /// <summary>
        /// Unity stores _Type by its numeric value, so inserting or reordering members changes
        /// which action existing scenes select; none is the last member.
        /// </summary>
        public enum DataType
        {
            GameObjectActiavtion, ScriptActiavtion, ScriptMethodCall, SoundCross, PlaySound,
            PalyAnimation, CutScene, Position, LoadScene, CheckPoint, ForceDirectionMove,
            ChangeCameraOffSet, StopSound, SetNewParent, SetLayer, ScriptByPass, CameraZoomOut,
            CameraMoveUpDown, CameraYRotation, ComponentActivation, SetAnimatorParameters,
            GameManagerMethod, UnlockEvent, UnityEvents, none
        };
        public DataType _Type;

        [Header( "Script" )]
        public string ScriptName;
        public bool Active;

        [Header( "Sound" )]
        public string SoundNameFadeTo;
        public float FinalVolume;
        public string SoundNameFadeFrom;
        public float FadeTime;

        [Header( "Play Animation" )]
        public bool TargetIsPlayer;
        public Animator TargetAnimator;
        public string AnimationName;
        public bool PlayOnTrigger;
        public float AnimationStartDelay;

        [Header( "Cut Scene" )]
        public PlayableDirector TimelineCutScene;

        [Header( "Position and Rotation Update" )]
        public Vector3 OffSet;
        public Transform PositionToSet;
        public Vector3 RotationSet;
        public bool SetEqualTo;
        public bool ChangeRotation;

        /// <summary>
        /// These three fields have no Header of their own, so the inspector lists them under
        /// Position and Rotation Update.
        /// </summary>
        public float WaitTimeLenght;
        public float FadeSpeed;
        public float WaitTimeBeforeStart;

        [Header( "Script Method" )]
        public MonoBehaviour Script;
        public string ScriptMethod;

        [Header( "Load Scene" )]
        public string NewSceneName;
        public float LoadDelay;
        public float FadeToBlackSpeed;

        [Header( "Force Inputs" )]
        public bool UseForwardAndBack;
        public float DirectionSpeed;
        public float MoveTimeLenght;
        public bool InvertLastDirection;
        public bool ReenableInputAfterFinishing;

        [Header( "Camera Distance" )]
        public Vector3 NewCameraOffSet;
        public float CameraDelay;
        public CameraBehaviour optionalCamera;

        [Header( "Set Parent" )]
        public Transform ParentTransform;

        [Header ("Set Layer")]
        public int NewLayer;

        [Header( "Specific Script" )]
        public MonoBehaviour SpeScript;

        [Header( "Camera Movement" )]
        public float ToMaxDistance;  
        /// <summary>
        /// Range only limits the inspector slider to -1 through 1; values set from code are not
        /// clamped by it.
        /// </summary>
        [Range( -1, 1 )]
        public float CameraSpeed;
        public CameraBehaviour MyCamera;
        public float ToY;
        public float ZToComeBack;
        public float YToComeBack;
        public float ToYRotation;
        public bool KeepYRotation;

    /// <summary>
    /// Typed as Behaviour rather than Component, so it has an enabled property to switch.
    /// </summary>
    [Header( "Component to Enable or Disable " )]
    public Behaviour MyComponent;

        [Header( "Set Animator Parameters" )]
        public AnimatorTypes Animator_ParameterType;

        /// <summary>
        /// Also stored by number; it names four parameter kinds, while the value fields below offer
        /// a float, an int and a bool, with none for triggers.
        /// </summary>
        public enum AnimatorTypes
        {
            Animator_Floating,
            Animator_Boolean,
            Animator_Integer,
            Animator_Trigger
        }
        public string Animator_ParameterName;
        public float Animator_Float;
        public int Animator_Int;
        public bool Animator_Bool;

        [Header( "Game Manager Method" )]
        public string GameManagerMethodName;

        /// <summary>
        /// A separate event enum field follows for each area, next to this level choice.
        /// </summary>
        [Header( "Unlock Event" )]
        public DreamUnlockables.DreamLevel LevelEventType;

        public DreamUnlockables.SchoolEvent SchoolEventType;
        public DreamUnlockables.StreetEvent StreetEventType;
        public DreamUnlockables.MallEvent MallEventType;
        public DreamUnlockables.ShotengaiEvent ShotengaiEventType;
        public DreamUnlockables.DocksEvent DocksEventType;
        public DreamUnlockables.WildernessEvent WildernessEventType;
        public DreamUnlockables.WildernessEvent SewersEventType;
        public DreamUnlockables.BasementEvent BasementEventType;

        /// <summary>
        /// Each element is its own UnityEvent with its own inspector listener list.
        /// </summary>
        [Header( "Unity Events" )]
        public UnityEvent[] MyUnityEvents;
    }
