/*
 * Pools the falling nasu sprites and the caught-nasu text popups for the minigame, with
 * minigame_UiManager as the owner that calls Init once, then Update on every unpaused frame, plus
 * Pause and Resume. DropNasu hands out a nasu, ActivateNasu and DeactivateNasu move it between the
 * inactive and active lists, and ReturnNasu takes it back when it falls to nasuDestroyPoint, when
 * it is caught, or when ReturnAllNasu clears the board. Returned objects are parked under
 * uiManager.inactiveObjects and kept for reuse, and new objects are created only when a pool is
 * empty. Ground hits also spawn smoke animations, which this class times and then hands back to
 * the manager to destroy.
 */
namespace Yumenikki_MiniGame
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Serializable so that the public sprite and transform fields can be set in the Inspector
    /// through the manager's nasuFactory field.
    /// </summary>
    [Serializable]
    public class NasuFactory
    {
        public Sprite goldNasuSprite;
        public Sprite normalNasuSprite;
        public Sprite nasuTextSprite;
        public Sprite getNasuTextSprite;
        public Transform nasuDestroyPoint;

        /// <summary>
        /// Renderers parked under inactiveObjects and ready for DropNasu, which always takes index
        /// 0 next.
        /// </summary>
        private List<SpriteRenderer> inactiveNasu = new List<SpriteRenderer>();
        /// <summary>
        /// Renderers currently on screen. Update, Pause, Resume and ReturnAllNasu all iterate this
        /// list.
        /// </summary>
        private List<SpriteRenderer> activeNasu = new List<SpriteRenderer>();
        /// <summary>
        /// Caught popups. activeCoughtNasu and coughtPosition are parallel lists, where entry i of
        /// coughtPosition is the spawn point of popup i, so both must be added to and removed from
        /// together.
        /// </summary>
        private List<GameObject> inactiveCoughtNasu = new List<GameObject>();
        private List<GameObject> activeCoughtNasu = new List<GameObject>();
        private List<Vector3> coughtPosition = new List<Vector3>();
        private List<minigame_ObjectBase> objectInstances = new List<minigame_ObjectBase>();
        /// <summary>
        /// smokeAnims and smokeAnimTimer stay in step: each smoke object in the list has one timer
        /// entry, keyed by its instance ID, that holds the seconds left before it is destroyed.
        /// </summary>
        private List<GameObject> smokeAnims = new List<GameObject>();
        private Dictionary<int, float> smokeAnimTimer = new Dictionary<int, float>();
        private minigame_UiManager uiManager;

        public void Init(minigame_UiManager uiManager)
        {
            // The manager is stored before the pooling loops run, because those loops parent
            // objects under its inactiveObjects.
            this.uiManager = uiManager;
            // Prewarms ten nasu and three caught popups. More are created on demand when a pool
            // runs dry.
            for (int i = 0; i < 10; i++)
            {
                SpriteRenderer newSpriteRenderer = this.CreateNasu();
                this.inactiveNasu.Add(newSpriteRenderer);
                newSpriteRenderer.gameObject.SetActive(false);
                newSpriteRenderer.transform.SetParent(this.uiManager.inactiveObjects);
            }

            for (int i = 0; i < 3; i++)
            {
                GameObject newGotNasuText = this.CreateCoughtNasu();
                this.inactiveCoughtNasu.Add(newGotNasuText);
                newGotNasuText.gameObject.SetActive(false);
                newGotNasuText.transform.SetParent(this.uiManager.inactiveObjects);
            }
        }

        public void Pause()
        {
            // Turning the renderers off only hides the nasu. Their movement stops because the
            // manager skips this class's Update while the game is paused.
            for (int i = 0; i < activeNasu.Count; i++)
            {
                activeNasu[i].enabled = false;
            }
            for (int i = 0; i < this.smokeAnims.Count; i++)
            {
                this.smokeAnims[i].GetComponent<minigame_ObjectBase>().Pause();
            }
            // Caught popups are deactivated as whole objects, which also hides their child
            // sprites. Resume turns them back on in place.
            for (int i = 0; i < this.activeCoughtNasu.Count; i++)
            {
                this.activeCoughtNasu[i].SetActive(false);
            }
        }

        public void Resume()
        {
            for (int i = 0; i < activeNasu.Count; i++)
            {
                activeNasu[i].enabled = true;
            }
            for (int i = 0; i < this.smokeAnims.Count; i++)
            {
                this.smokeAnims[i].GetComponent<minigame_ObjectBase>().Resume();
            }
            for (int i = 0; i < this.activeCoughtNasu.Count; i++)
            {
                this.activeCoughtNasu[i].SetActive(true);
            }
        }

        public void Update()
        {
            // Iterates backwards because ReturnNasu removes the current entry from activeNasu,
            // which would otherwise shift the next element into the slot just visited.
            for (int i = this.activeNasu.Count - 1; i > -1; i--)
            {
                // Translate works in local space by default, so the nasu falls along its own down
                // axis at gameLogic.nasuSpeed units per second.
                activeNasu[i].transform.Translate(Vector3.down * this.uiManager.gameLogic.nasuSpeed * Time.deltaTime);
                if (this.activeNasu[i].transform.position.y <= this.nasuDestroyPoint.position.y)
                {
                    GameObject smokeAnim = this.uiManager.CreateSmokeAnim();
                    smokeAnim.transform.position = this.activeNasu[i].transform.position;
                    this.smokeAnims.Add(smokeAnim);
                    // The timer starts at the smoke clip's length, so each smoke object lives for
                    // one playthrough of the clip. For example, with a 0.5 s clip the object is
                    // destroyed about 0.5 s later.
                    this.smokeAnimTimer.Add(smokeAnim.GetInstanceID(), this.uiManager.smokeAnimClip.length);
                    this.uiManager.soundHandler.PlaySFX(SFX.NasuHitGround);
                    // Returned as not caught, so no popup is spawned and the nasu simply goes back
                    // to the pool.
                    ReturnNasu(activeNasu[i]);
                }
            }
            // Walks both smoke collections by the same index, relying on equal counts and matching
            // order. Removal from both happens together in the else branch, which keeps them
            // aligned.
            for (int i = this.smokeAnimTimer.Count - 1; i > -1; i--)
            {
                // The timer can dip slightly below zero between frames. The object is destroyed on
                // the first frame its timer is no longer above zero.
                if (this.smokeAnimTimer[this.smokeAnims[i].GetInstanceID()] > 0)
                {
                    this.smokeAnimTimer[this.smokeAnims[i].GetInstanceID()] -= Time.deltaTime;
                }
                else
                {
                    GameObject smokeAnimToRemove = this.smokeAnims[i];
                    this.smokeAnimTimer.Remove(smokeAnimToRemove.GetInstanceID());
                    this.uiManager.DestroySmokeAnim(smokeAnimToRemove);
                    this.smokeAnims.RemoveAt(i);
                }
            }
            for (int i = this.activeCoughtNasu.Count - 1; i > -1; i--)
            {
                // Popups rise at 2 units per second and are recycled once they are 1 unit above
                // their spawn point, so each one shows for about half a second.
                this.activeCoughtNasu[i].transform.Translate(Vector3.up * 2.0f * Time.deltaTime);
                if (this.activeCoughtNasu[i].transform.position.y >= this.coughtPosition[i].y + 1f)
                {
                    this.activeCoughtNasu[i].SetActive(false);
                    this.activeCoughtNasu[i].transform.SetParent(this.uiManager.inactiveObjects);
                    this.inactiveCoughtNasu.Add(this.activeCoughtNasu[i]);
                    // The position entry is dropped first. activeCoughtNasu[i] still names the
                    // same popup for the Remove that follows, so both lists lose entry i.
                    this.coughtPosition.RemoveAt(i);
                    this.activeCoughtNasu.Remove(this.activeCoughtNasu[i]);
                }
            }
        }

        /// <summary>
        /// Takes a nasu back into the pool. With cought true, it also shows a caught popup at the
        /// nasu's last position before the nasu is moved away.
        /// </summary>
        public void ReturnNasu(SpriteRenderer nasu, bool cought = false)
        {
            // Any golden trail attached to this nasu is destroyed first. The manager looks the
            // trail up by the nasu's instance ID.
            this.uiManager.RemoveNasuTrail(nasu);
            if (cought)
            {
                GameObject newGotNasuText = null;
                if (this.inactiveCoughtNasu.Count > 0)
                {
                    // Reuses the oldest pooled popup. If every pooled popup is showing, a new one
                    // is created, and it joins the pool once it has risen.
                    newGotNasuText = this.inactiveCoughtNasu[0];
                    this.inactiveCoughtNasu.RemoveAt(0);
                }
                else
                {
                    newGotNasuText = this.CreateCoughtNasu();
                }
                this.activeCoughtNasu.Add(newGotNasuText);
                newGotNasuText.transform.SetParent(this.uiManager.activeObjects);
                newGotNasuText.SetActive(true);
                // The position is copied from the nasu before the nasu is reset to the origin
                // below.
                newGotNasuText.transform.position = nasu.gameObject.transform.position;
                // Recorded as the origin from which Update measures the 1-unit rise.
                this.coughtPosition.Add(newGotNasuText.transform.position);
            }

            nasu.gameObject.SetActive(false);
            nasu.transform.SetParent(this.uiManager.inactiveObjects);
            nasu.transform.position = Vector3.zero;
            this.inactiveNasu.Add(nasu);
            // List.Remove does nothing when the nasu is not in activeNasu, so a nasu that was
            // never activated is still pooled.
            this.activeNasu.Remove(nasu);
        }

        /// <summary>
        /// DropNasu itself does not move a renderer between the lists. ActivateNasu marks it as on
        /// screen, so that Update moves it and Pause hides it.
        /// </summary>
        public void ActivateNasu(SpriteRenderer nasu)
        {
            this.inactiveNasu.Remove(nasu);
            this.activeNasu.Add(nasu);
        }
        public void DeactivateNasu(SpriteRenderer nasu)
        {
            this.inactiveNasu.Add(nasu);
            this.activeNasu.Remove(nasu);
        }

        /// <summary>
        /// Prepares a nasu at the given position with the gold or normal sprite and returns its
        /// GameObject. The entry at index 0 is reused without being taken off inactiveNasu, and a
        /// freshly created nasu is in neither list until ActivateNasu is called.
        /// </summary>
        public GameObject DropNasu(Vector3 position, bool gold)
        {

            SpriteRenderer newNasu = null;
            if (this.inactiveNasu.Count > 0)
            {
                newNasu = this.inactiveNasu[0];
            }
            else
            {
                newNasu = this.CreateNasu();
            }
            if (gold)
            {
                newNasu.sprite = this.goldNasuSprite;
            }
            else
            {
                newNasu.sprite = this.normalNasuSprite;
            }
            // The name only labels the object; this class never reads it back.
            newNasu.name = "Nasu_" + (gold ? "gold" : "normal");
            newNasu.transform.SetParent(this.uiManager.activeObjects);
            newNasu.gameObject.SetActive(true);
            newNasu.transform.position = position;
            return newNasu.gameObject;
        }

        public void ReturnAllNasu()
        {
            // Iterates backwards for the same reason as Update: each ReturnNasu shrinks
            // activeNasu.
            for (int i = this.activeNasu.Count - 1; i > -1; i--)
            {
                this.ReturnNasu(this.activeNasu[i]);
            }
        }

        /// <summary>
        /// Builds a bare nasu scaled 2x, with a 0.2 by 0.2 trigger box (0.4 world units after
        /// scaling) for hit detection. It has no sprite until DropNasu assigns one.
        /// </summary>
        private SpriteRenderer CreateNasu()
        {
            GameObject nasu = new GameObject();
            nasu.name = "Nasu";
            nasu.transform.position = Vector3.zero;
            nasu.transform.localScale = new Vector3(2, 2, 1);
            BoxCollider2D nasuCollider = nasu.AddComponent<BoxCollider2D>();
            nasuCollider.isTrigger = true;
            nasuCollider.size = new Vector2(0.2f, 0.2f);
            SpriteRenderer nasuRenderer = nasu.AddComponent<SpriteRenderer>();
            // Drawn on the sorting layer named Front, the same layer as the popup sprites.
            nasuRenderer.sortingLayerName = "Front";
            return nasuRenderer;
        }

        /// <summary>
        /// Builds a popup as an empty container holding two sprites scaled 3x, with nasuTextSprite
        /// above and getNasuTextSprite below. Moving the container moves both sprites.
        /// </summary>
        private GameObject CreateCoughtNasu()
        {
            GameObject nasuContainerObject = new GameObject();
            nasuContainerObject.name = "GotNasuContainer";
            nasuContainerObject.transform.position = Vector3.zero;

            GameObject gotNasuObject = new GameObject();
            gotNasuObject.transform.SetParent(nasuContainerObject.transform);
            gotNasuObject.transform.localScale = new Vector3(3, 3, 1);
            // The container sits at the origin at this point, so these world positions also become
            // the children's offsets from it.
            gotNasuObject.transform.position = new Vector3(0, 0.1f, 0);
            SpriteRenderer gotNasuTextSprite = gotNasuObject.AddComponent<SpriteRenderer>();
            gotNasuTextSprite.sprite = this.nasuTextSprite;
            gotNasuTextSprite.sortingLayerName = "Front";

            GameObject getNasuObject = new GameObject();
            getNasuObject.transform.SetParent(nasuContainerObject.transform);
            getNasuObject.transform.localScale = new Vector3(3, 3, 1);
            getNasuObject.transform.position = new Vector3(0.01f, -0.2f, 0);
            SpriteRenderer getNasuTextSprite = getNasuObject.AddComponent<SpriteRenderer>();
            getNasuTextSprite.sprite = this.getNasuTextSprite;
            getNasuTextSprite.sortingLayerName = "Front";

            return nasuContainerObject;
        }
    }
}
