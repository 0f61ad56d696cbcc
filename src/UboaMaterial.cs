/*
 * Briefly distorts a material at random intervals: once a random wait between MinRandomWait and
 * MaxRandomWait seconds passes, Update sets the shader's _FrequencyZ to 10, schedules
 * StopDistorting to set it back to 0 after StayTime seconds, and picks a new wait.
 */
using UnityEngine;
using DG.Tweening;

public class UboaMaterial : MonoBehaviour
{
    public Material Mat;
    int VariableID;

    public float MinRandomWait = 1.0f;
    public float MaxRandomWait = 10.0f;

    private float Timer;
    private float TimeToWait;

    public float StayTime = .2f;

    void Start()
    {
        
        VariableID = Shader.PropertyToID("_FrequencyZ");
        Timer = Time.time;
        TimeToWait = Random.Range(MinRandomWait, MaxRandomWait);
    }

    // Update is called once per frame
    void Update()
    {
        if (Time.time - Timer > TimeToWait)
        {
            StartDistorting();
            // Invoke finds the method by its name string, so renaming StopDistorting leaves the
            // distortion stuck at 10.
            Invoke("StopDistorting", StayTime);
            Timer = Time.time;
            TimeToWait = Random.Range(MinRandomWait, MaxRandomWait);
        }

    }

    public void StartDistorting()
    {
        Mat.SetFloat(VariableID, 10f);
    }

    public void StopDistorting()
    {
        Mat.SetFloat(VariableID, 0f);
    }
}
