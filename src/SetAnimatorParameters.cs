/*
 * Sets one animator parameter on this object's Animator at a moment picked by Code_Execution, such
 * as awake, enable, a frame update, or a trigger or collision event. Events that happen once go
 * through Invoke with Delay_Execution seconds of delay. Per-frame and "stay" hooks call
 * ExecuteCode directly every time and ignore the delay. ForcePose writes a float to a separate,
 * assigned animator instead.
 */
using UnityEngine;

public class SetAnimatorParameters : MonoBehaviour
{
    /// <summary>
    /// Used only by ForcePose; ExecuteCode always targets the Animator on this object.
    /// </summary>
    public Animator OvverrideAnimator;
    [Header("Animator parameter setting")]
    public string Parameter_Name;
    public AnimatorParameters Parameter_Type;
    public Execution Code_Execution;
    public float Animator_Floating;
    public bool Animator_Boolean;
    public int Animator_Integer;

    [Header("Optionals stuffs")]
    public float Delay_Execution;

    private Animator m_Animator;

    void Awake()
    {
        // OnEnable runs after Awake, so m_Animator is already set when an On_Enable delay ends.
        m_Animator = GetComponent<Animator>();

        if (Code_Execution == Execution.On_Awake)
            Invoke("ExecuteCode", Delay_Execution);

        
    }

    private void Start()
    {
        if(Code_Execution == Execution.On_Start)
            Invoke("ExecuteCode", Delay_Execution);

    }

    void OnEnable()
    {
        if (Code_Execution == Execution.On_Enable)
            Invoke("ExecuteCode", Delay_Execution);
    }

    void OnDisable()
    {
        if (Code_Execution == Execution.On_Disable)
            Invoke("ExecuteCode", Delay_Execution);
    }

    void Update()
    {
        // Runs every frame with no delay; a Trigger parameter is set again on each frame.
        if (Code_Execution == Execution.On_Update)
            ExecuteCode();
    }

    void FixedUpdate()
    {
        if (Code_Execution == Execution.On_FixedUpdate)
            ExecuteCode();
    }

    void LateUpdate()
    {
        if (Code_Execution == Execution.On_LateUpdate)
            ExecuteCode();
    }

    void OnTriggerEnter(Collider other)
    {
        if (Code_Execution == Execution.On_TriggerEnter)
            Invoke("ExecuteCode", Delay_Execution);
    }

    void OnTriggerStay(Collider other)
    {
        // Fires on every physics step while something stays in the trigger, again without the
        // delay.
        if (Code_Execution == Execution.On_TriggerStay)
            ExecuteCode();
    }

    void OnTriggerExit(Collider other)
    {
        if (Code_Execution == Execution.On_TriggerExit)
            Invoke("ExecuteCode", Delay_Execution);
    }

    void OnCollisionEnter(Collision collision)
    {
        if (Code_Execution == Execution.On_CollisionEnter)
            Invoke("ExecuteCode", Delay_Execution);
    }

    void OnCollisionStay(Collision collision)
    {
        if (Code_Execution == Execution.On_CollisionStay)
            ExecuteCode();
    }

    void OnCollisionExit(Collision collision)
    {
        if (Code_Execution == Execution.On_CollisionExit)
            Invoke("ExecuteCode", Delay_Execution);
    }

    public void ExecuteCode()
    {
        // Only the value field that matches Parameter_Type is used; Trigger takes no value.
        switch (Parameter_Type)
        {
            case AnimatorParameters.Floating:
                m_Animator.SetFloat(Parameter_Name, Animator_Floating);
                break;
            case AnimatorParameters.Boolean:
                m_Animator.SetBool(Parameter_Name, Animator_Boolean);
                break;
            case AnimatorParameters.Integer:
                m_Animator.SetInteger(Parameter_Name, Animator_Integer);
                break;
            case AnimatorParameters.Trigger:
                m_Animator.SetTrigger(Parameter_Name);
                break;

            default:
                break;
        }
    }

    public void ForcePose(float m_Value)
    {
        // Uses the same Parameter_Name as ExecuteCode but takes the value from the caller.
        OvverrideAnimator.SetFloat(Parameter_Name, m_Value);
    }
}
