/*
 * Spawns a row of bar blocks, and each frame raises the inner bars by the loudest bin in their
 * slice of the audio listener's spectrum.
 */
using System.Collections.Generic;
using UnityEngine;

public class EqTest : MonoBehaviour {
    public Transform EqStart;
    public Vector2 EqDirection;
    public GameObject BandwidthBlock;
    public int SpectrumSize = 128;
    public int BandWidth = 8;
    public int SpectrumAmplifyLevel = 1;
    public float BlockDistance = 3;
    private int RangeValue;
    private List<Transform> BandwidthBlocks = new List<Transform>();

    private void Start()
    {
        // Bins per bar. For example, 128 / 8 gives 16.
        RangeValue = SpectrumSize / BandWidth;

        Vector3 BarSpawnPos = EqStart.position;

        for (int i = 0; i < BandWidth; i++)
        {
            GameObject Block = Instantiate(BandwidthBlock, this.transform);
            Block.transform.position = BarSpawnPos;

            // The next position is computed after the current block is placed, and only the sign
            // of each EqDirection axis is used. Block i lands at EqStart plus (i - 1) steps for i
            // ≥ 1, and block 0 also sits at EqStart. An axis of 0 gives no step.
            BarSpawnPos.x = EqStart.position.x + (i * (EqDirection.x > 0 ? BlockDistance : (EqDirection.x < 0 ? (BlockDistance * -1) : 0)));
            BarSpawnPos.z = EqStart.transform.position.z + (i * (EqDirection.y > 0 ? BlockDistance : (EqDirection.y < 0 ? (BlockDistance * -1) : 0)));
            BandwidthBlocks.Add(Block.transform);
        }
    }

    void Update()
    {
        // Unity requires a power-of-two length between 64 and 8192 here, so SpectrumSize must be
        // one.
        float[] spectrum = new float[SpectrumSize];
        AudioListener.GetSpectrumData(spectrum, 0, FFTWindow.Rectangular);
        // Only bars 1 to BandWidth - 2 move. Bar i takes the peak of bins RangeValue*(i-1) up to
        // RangeValue*i, for example bins 16 to 31 for i = 2.
        for (int i = 1; i < BandWidth - 1; i++)
        {
            float max = 0;
            int index = RangeValue * i;

            for (int j = index - RangeValue; j < index; j++) {
                max = Mathf.Max(max, spectrum[j]);
            }

            // Height is logarithmic in the peak; a silent slice gives a max of 0, whose log is
            // negative infinity, so the block is left where it is.
            if (max > 0)
                BandwidthBlocks[i].position = new Vector3(BandwidthBlocks[i].position.x, EqStart.position.y + Mathf.Log(max) + SpectrumAmplifyLevel, BandwidthBlocks[i].position.z);
            Debug.DrawLine(new Vector3(i - 1, Mathf.Log(spectrum[i - 1]) + 10, 2), new Vector3(i, Mathf.Log(spectrum[i]) + 10, 2), Color.cyan);
        }
    }
}
