/*
 * Runs in edit mode and play mode, pushing FadeValue into the _Fade property of a material drawn
 * over the camera image every frame. Update also applies ImeColor to finalimage and, while
 * LockPlayer is set, keeps the player waiting. When End is set it mirrors FadeValue into
 * EndImage's alpha. play1 and play2 play sounds by name through AudioManager.
 */
using UnityEngine;
using UnityEngine.UI;


[ExecuteInEditMode]
public class Fade : MonoBehaviour
{
    public Material Mat;
    public bool End;
    public Image EndImage;
    public bool LockPlayer;
    public GameObject Madotsuki;

    public Color ImeColor;
    public Material finalimage;

    public float FadeValue = 1;

    private Color ImageAlpha = Color.white;

    private AudioManager audioManger;


    // Use this for initialization
    void Awake()
    {
        audioManger = FindObjectOfType<AudioManager>();
        // Awake resets FadeValue to 1, whatever the inspector holds.
        FadeValue = 1;
    }

    // Update is called once per frame
    void Update()
    {
        finalimage.color = ImeColor;
        if (LockPlayer)
        {
            // Called again every frame while LockPlayer is set.
            Madotsuki.GetComponent<PlayerBehaviour>().Wait(3);
        }
        Mat.SetFloat("_Fade", FadeValue);
        if (EndImage != null && End == true)
        {
            ImageAlpha.a = FadeValue;
            EndImage.color = ImageAlpha;
        }
    }

    public void play1()
    {
        audioManger.Play("BedSheets");
    }

    public void play2()
    {
        audioManger.Play("BedMatress");
    }


    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // Copies the camera's rendered image to the output through Mat, so the fade material
        // covers the whole screen.
        Graphics.Blit(source, destination, Mat);
    }
}
