/*
 * Fades out objects that stand between a point and the player. Each Update casts a ray from
 * RaycastStart toward the player and collects every hit on Mask. CompareHitList moves newly hit
 * objects that have a Renderer into FadeOutObjects and moves objects no longer hit into
 * FadeInObjects. UpdateTransparencies then lowers or restores each listed material's alpha.
 * Entries are matched by the instance ID of the collider's GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

public class HideCloseObjects : MonoBehaviour
{
    public Transform RaycastStart;
    public float RaycastDistance = 10;
    public LayerMask Mask;
    /// <summary>
    /// A percentage from 0 to 100, clamped in OnValidate, that sets how far a hidden object fades.
    /// 50 leaves alpha at 0.5 and 100 fades it out fully.
    /// </summary>
    public float HideTransparency = 50;
    public float TransparencyChangeSpeed = 1;
    private bool Raycasting = true;
    private Ray ObjectCheckRay = new Ray();
    private RaycastHit[] ObjectCheckResult;
    /// <summary>
    /// Pairs a hit collider with its renderer. InstanceID comes from the collider's GameObject and
    /// is the only field the lookups compare.
    /// </summary>
    [System.Serializable] private struct CloseObject
    {
        public Collider Collider;
        public Renderer Renderer;
        public int InstanceID;

        public CloseObject(Collider collider, Renderer renderer)
        {
            Collider = collider;
            Renderer = renderer;
            InstanceID = Collider.gameObject.GetInstanceID();
        }
    }
    /// <summary>
    /// Count is kept by hand alongside the list, and callers read it instead of the list's own
    /// count.
    /// </summary>
    [System.Serializable] private class CloseObjectList
    {
        private List<CloseObject> CloseObjects = new List<CloseObject>();
        public int Count;

        public void Add(CloseObject closeObject)
        {
            CloseObjects.Add(closeObject);
            Count++;
        }

        public void Remove(CloseObject closeObject)
        {
            CloseObjects.Remove(closeObject);
            Count--;
        }

        /// <summary>
        /// Removes only the first entry with the ID and leaves Count unchanged when none matches.
        /// </summary>
        public void Remove(int instanceID)
        {
            int CloseObjectsCount = CloseObjects.Count;
            for (int i = 0; i < CloseObjectsCount; i++)
            {
                if (CloseObjects[i].InstanceID == instanceID)
                {
                    CloseObjects.Remove(CloseObjects[i]);
                    Count--;
                    break;
                }
            }
        }

        public bool Contains(CloseObject closeObject)
        {
            int CloseObjectsCount = CloseObjects.Count;
            for(int i = 0; i < CloseObjectsCount; i++)
            {
                if (CloseObjects[i].InstanceID == closeObject.InstanceID)
                {
                    return true;
                }
            }
            return false;
        }

        public bool Contains(int instanceID)
        {
            int CloseObjectsCount = CloseObjects.Count;
            for (int i = 0; i < CloseObjectsCount; i++)
            {
                if (CloseObjects[i].InstanceID == instanceID)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// An index past the end returns a default entry whose Renderer is null and whose
        /// InstanceID is 0.
        /// </summary>
        public CloseObject GetObject(int index)
        {
            if(CloseObjects.Count > index)
            {
                return CloseObjects[index];
            }
            return new CloseObject();
        }
    }
    private CloseObjectList FadeOutObjects = new CloseObjectList();
    private CloseObjectList FadeInObjects = new CloseObjectList();
    private void OnValidate()
    {
        if (HideTransparency < 0)
        {
            HideTransparency = 0;
        }

        if (HideTransparency > 100)
        {
            HideTransparency = 100;
        }
    }

    public void StopRaycasting()
    {
        Raycasting = false;
    }

    public void ResumeRaycasting()
    {
        Raycasting = true;
    }

    private void Update()
    {
        if (Raycasting)
        {
            ObjectCheckRay.origin = RaycastStart.position;
            // The direction points from RaycastStart to the player. Unity normalizes a Ray's
            // direction, so RaycastDistance is in world units.
            ObjectCheckRay.direction = PlayerBehaviour.PlayerBehaviourInstance.transform.position - RaycastStart.position;
            ObjectCheckResult = Physics.RaycastAll(ObjectCheckRay, RaycastDistance, Mask);
        }
        else if(ObjectCheckResult.Length > 0)
        {
            ObjectCheckResult = new RaycastHit[0];
        }
        CompareHitList();
        UpdateTransparencies();

    }

    private void CompareHitList()
    {
        int HitListLength = ObjectCheckResult.Length;
        // This count is taken before new hits are added, so the second loop checks only entries
        // that existed before this frame; entries added now are among the hits anyway.
        int FadeOutObjectsCount = FadeOutObjects.Count;
        for (int h = 0; h < HitListLength; h++)
        {
            int instanceID = ObjectCheckResult[h].collider.gameObject.GetInstanceID();
            if (!FadeOutObjects.Contains(instanceID))
            {
                Collider col = ObjectCheckResult[h].collider;
                Renderer rend = col.GetComponent<Renderer>();
                if(rend != null)
                {
                    FadeOutObjects.Add(new CloseObject(col, rend));
                    // If the object was still fading in, it leaves that list with its transparent
                    // material intact and fades out again from its current alpha.
                    FadeInObjects.Remove(instanceID);
                }
            }
        }

        for (int i = 0; i < FadeOutObjectsCount; i++)
        {
            bool f = false;
            for (int j = 0; j < HitListLength; j++)
            {
                if (ObjectCheckResult[j].collider.gameObject.GetInstanceID() == FadeOutObjects.GetObject(i).InstanceID)
                {
                    f = true;
                }
            }
            // Removing an entry shifts later entries down, so the count is refreshed and i steps
            // back to check the entry that moved into slot i.
            if (!f)
            {
                if (!FadeInObjects.Contains(FadeOutObjects.GetObject(i).InstanceID))
                {
                    FadeInObjects.Add(FadeOutObjects.GetObject(i));
                }
                FadeOutObjects.Remove(FadeOutObjects.GetObject(i).InstanceID);
                FadeOutObjectsCount = FadeOutObjects.Count;
                i--;
            }
        }
    }

    private void UpdateTransparencies()
    {
        int FadeInObjectsCount = FadeInObjects.Count;
        int FadeOutObjectsCount = FadeOutObjects.Count;
        for (int i = 0; i < FadeInObjectsCount; i++)
        {
            // A destroyed renderer compares equal to null in Unity, so such entries are dropped
            // without touching a material.
            if (FadeInObjects.GetObject(i).Renderer != null)
            {
                Material mat = FadeInObjects.GetObject(i).Renderer.materials[0];
                Color col = mat.GetColor("_Color");
                // Alpha rises by TransparencyChangeSpeed per second. Once it reaches 1, the
                // material returns to opaque Standard-shader settings, the object moves to layer 9
                // and the entry is removed, with the same index step-back as in CompareHitList.
                if (col.a < 1)
                {
                    col.a += Time.deltaTime * TransparencyChangeSpeed;
                    mat.SetColor("_Color", col);
                }
                if (col.a >= 1)
                {
                    FadeInObjects.GetObject(i).Collider.gameObject.layer = 9;
                    mat.SetFloat("_Mode", 0);
                    mat.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                    mat.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
                    mat.SetInt("_ZWrite", 1);
                    mat.DisableKeyword("_ALPHATEST_ON");
                    mat.DisableKeyword("_ALPHABLEND_ON");
                    mat.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                    mat.renderQueue = -1;
                    FadeInObjects.Remove(FadeInObjects.GetObject(i).InstanceID);
                    FadeInObjectsCount = FadeInObjects.Count;
                    i--;
                }
            }
            else
            {
                FadeInObjects.Remove(FadeInObjects.GetObject(i).InstanceID);
                FadeInObjectsCount = FadeInObjects.Count;
                i--;
            }
        }

        for (int i = 0; i < FadeOutObjectsCount; i++)
        {
            if(FadeOutObjects.GetObject(i).Renderer != null)
            {
                Material mat = FadeOutObjects.GetObject(i).Renderer.materials[0];
                // A _Mode of 3 marks a material already switched to premultiplied transparent
                // settings, so the switch runs once per fade-out. The object sits on layer 19
                // while hidden.
                if(mat.GetFloat("_Mode") != 3)
                {
                    FadeOutObjects.GetObject(i).Collider.gameObject.layer = 19;
                    mat.SetFloat("_Mode", 3);
                    mat.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                    mat.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                    mat.SetInt("_ZWrite", 0);
                    mat.DisableKeyword("_ALPHATEST_ON");
                    mat.DisableKeyword("_ALPHABLEND_ON");
                    mat.EnableKeyword("_ALPHAPREMULTIPLY_ON");
                    mat.renderQueue = (int)UnityEngine.Rendering.RenderQueue.Transparent;
                }
                Color col = mat.GetColor("_Color");
                // The floor is (100 - HideTransparency) / 100. With 50, alpha falls until it is
                // 0.5 or below; with 0 the floor is 1 and alpha does not drop. Entries stay in
                // this list until they are no longer hit.
                if (col.a > (100 - HideTransparency) * 0.01f)
                {
                    col.a -= Time.deltaTime * TransparencyChangeSpeed;
                    mat.SetColor("_Color", col);
                }
            }
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        // Draws the last cast ray at its full length.
        Gizmos.DrawRay(ObjectCheckRay.origin, ObjectCheckRay.direction * RaycastDistance);
    }
}
