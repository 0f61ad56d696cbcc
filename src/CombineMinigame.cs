/*
 * Runs a paused, UI-based puzzle in which the player moves and rotates image pieces, one at a
 * time, until every piece's own distance check and an optional rotation check pass. OnEnable
 * freezes game time, shows only the pieces whose items have been collected, and selects the first
 * active one. Update reads stick, bumper and right-mouse input, and the release of a move or turn
 * calls CheckDistances. On success the other pieces are lerped into place around a reference piece
 * and then reparented under a combined image that turns to TargetRotation. The object then
 * deactivates itself after a real-time delay, and presets can be loaded from or saved into
 * CombineMinigameSettings assets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CombineMinigame : MonoBehaviour
{
    /// <summary>
    /// Gamepad scales: the stick value is multiplied into a per-frame translation, and the right
    /// stick value into degrees per frame. Mouse rotation uses the rotation scale divided by 10.
    /// </summary>
    public float GamepadMovementMultiplier = 3.0f;
    public float GamepadRotationMultiplier = 6.0f;
    public bool AllowRotations = true;
    /// <summary>
    /// When false, CheckRotations passes as soon as every distance check passes, so piece angles
    /// are ignored.
    /// </summary>
    public bool AlsoCheckRotations = true;
    /// <summary>
    /// Largest allowed gap, in degrees, between the average piece angle and TargetRotation.
    /// </summary>
    public float TargetRotationTolerance = 10.0f;

    /// <summary>
    /// Filled lazily by CheckIfPiecesIsNull from the "Pieces" child. Its list order drives bumper
    /// cycling and the order in which presets are assigned.
    /// </summary>
    public LinkedList<CombineMinigamePiece> Pieces;
    public GameObject CompletedPieces;
    /// <summary>
    /// Loaded and saved with presets; CompleteMinigame rotates it by the reference piece's angle.
    /// </summary>
    public Vector3 CompletedPiecesOffset;
    public Image FadeToMenu;
    /// <summary>
    /// When true, the average angle is still computed but the rotation check rests only on the
    /// selected piece's own CheckRotation.
    /// </summary>
    public bool AllowAnyRotationAverage;
    public float TargetRotation;

    public CombineMinigameSettings SettingsObjectToSaveInto;
    public List<CombineMinigameSettings> SavedSettings;

    public Color InitialColor;
    public Color FinalColor;

    /// <summary>
    /// Degrees-to-radians factor for the Mathf.Cos/Sin calls below.
    /// </summary>
    const float PIdiv180 = Mathf.PI / 180f;

    bool m_minigameCompleted              = false;
    bool m_menuIsClosed                   = true;
    /// <summary>
    /// Set once auto-positioning starts; from then on cancel, movement, selection and rotation
    /// input are ignored.
    /// </summary>
    bool m_gameIsComplete                 = false;
    EventSystem Es                        = null;
    float originalTimeScale               = 1.0f;
    CombineMinigamePiece currentlySelected= null;
    CombineMinigamePiece lastSelected     = null;
    /// <summary>
    /// Count of pieces shown in OnEnable; zero makes SelectNext and SelectPrev do nothing.
    /// </summary>
    int piecesEnabled                     = 0;
    /// <summary>
    /// Divisor for the combined image's position; it is overwritten by SetCurrentSettingsFromSaved
    /// with the preset's piece count.
    /// </summary>
    int TotalAvailable                    = 4;
    /// <summary>
    /// These flags record that a move or turn is in progress, so CheckDistances runs once, on the
    /// first frame the stick returns to rest.
    /// </summary>
    bool translating                      = false;
    bool rotating                         = false;
    float rotationAverage                 = 0.0f;
    Vector3 previousMousePosition;

    bool playerHasAllItems = true;

    Animator playerAnim;
    /// <summary>
    /// Static, so every instance shares one saved update mode; OnDisable restores it on the
    /// player's animator.
    /// </summary>
    static AnimatorUpdateMode originalUpdateMode;

    bool movingCompletedPieces           = false;
    RectTransform completedPiecesRectTransform;
    Vector3 completedPiecesInitialEulerAngles;
    Vector3 completedPiecesTargetEulerAngles;
    public AnimationCurve RotationCurve;
    public float completedPiecesMovDuration = 1.0f;
    /// <summary>
    /// Either TargetRotation or TargetRotation + 360, whichever is nearer the combined image's
    /// start angle.
    /// </summary>
    float targetRotationTemp             = -1;
    float completedPiecesTimeCounter     = 0.0f;

    bool autoPositioning = false;
    CombineMinigamePiece referencePiece;
    /// <summary>
    /// These five lists run in parallel: index i of each one refers to the same non-reference
    /// piece.
    /// </summary>
    List<RectTransform> rectTransformsToAutoPosition;
    List<Vector3> initialAutoPositions, initialAutoRotations;
    List<Vector3> targetAutoPositions , targetAutoRotations ;
    public float autoPositioningDuration = 1.0f;
    float autoPositioningTimeCounter = 0.0f;

    public float timeToCloseAfterFinish = 5.0f;


    public bool MinigameCompleted
    {
        get { return m_minigameCompleted; }
    }

    public bool MenuIsClosed
    {
        get { return m_menuIsClosed; }
    }

    public bool GameIsComplete
    {
        get { return m_gameIsComplete; }
    }

    /// <summary>
    /// Keeps the combined image hidden until CompleteMinigame shows it.
    /// </summary>
    void Start()
    {
        CompletedPieces.SetActive(false);
    }

    /// <summary>
    /// Builds the piece list only on first use, including inactive children, so it works before
    /// OnEnable and from editor-side preset loading.
    /// </summary>
    void CheckIfPiecesIsNull()
    {
        if (Pieces == null)
        {
            Pieces = new LinkedList<CombineMinigamePiece>();
            CombineMinigamePiece[] pieces = transform.Find("Pieces").GetComponentsInChildren<CombineMinigamePiece>(true);
            foreach (var piece in pieces)
            {
                Pieces.AddLast(piece);
            }
        }
    }

	/// <summary>
	/// Resets per-session state each time the minigame is opened, so the same object can be reused
	/// for repeated attempts.
	/// </summary>
	void OnEnable()
    {
        m_gameIsComplete    = false;
        autoPositioning     = false;
        piecesEnabled       = 0;
        movingCompletedPieces = false;

        translating = false;
        rotating    = false;

        CheckIfPiecesIsNull();

        // CompleteMinigame reparents pieces under CompletedPieces, so they are moved back under
        // "Pieces" here before a new round.
        foreach (var piece in Pieces)
        {
            piece.transform.SetParent(transform.Find("Pieces"));
        }

        CompletedPieces.SetActive(false);

        playerHasAllItems = true;

        // Pieces outside the current preset stay hidden. A piece whose item is missing is also
        // hidden, and its absence clears playerHasAllItems, so CheckDistances can never succeed in
        // this session.
        foreach (var piece in Pieces)
        {
            if (!piece.AvailableInCurrentGame)
            {
                piece.gameObject.SetActive(false);
                continue;
            }

            if (GameManagerScript.Instant.HasObtainedCollectible(piece.AssociatedItem.ItemName))
            {
                piece.gameObject.SetActive(true);
                piece.GetComponent<Image>().color = InitialColor;
                ++piecesEnabled;
            }
            else
            {
                piece.gameObject.SetActive(false);
                playerHasAllItems = false;
            }
        }

        // Game time stops while the puzzle is open. For that reason all timing below uses unscaled
        // delta time and real-time waits.
        originalTimeScale = Time.timeScale;
        Time.timeScale = 0.0f;

        if (PlayerBehaviour.PlayerBehaviourInstance != null)
        {
            PlayerBehaviour.PlayerBehaviourInstance.Anim.SetBool("isJumping", false);
        }

        m_menuIsClosed = false;

        currentlySelected = null;
        lastSelected = null;
        // Selects the first active piece in list order, because both selection fields were just
        // cleared.
        SelectNext();

		if(Camera.main != null && Camera.main.GetComponent<CameraBehaviour>() != null)
        {
			Camera.main.GetComponent<CameraBehaviour>().ItemPostPro();
		}
		else
		{
			Debug.LogWarning("Main Camera is null!");
		}

        // Starts fully white; OnDisable hides it and sets it to clear.
        FadeToMenu.gameObject.SetActive(true);
        FadeToMenu.color = Color.white;
        m_minigameCompleted = false;

        // Takes the animator from the tagged player's first child. Its mode is switched to physics
        // updates and restored from originalUpdateMode in OnDisable.
        GameObject GO = GameObject.FindGameObjectWithTag("Player");
        playerAnim = null;
        if (GO != null)
        {
            Transform pChild = GO.transform.GetChild(0);
            if(pChild != null)
            {
                playerAnim = pChild.GetComponent<Animator>();
                if(playerAnim != null)
                {
                    originalUpdateMode = playerAnim.updateMode;
                    playerAnim.updateMode = AnimatorUpdateMode.AnimatePhysics;
                }
            }
        }
    }

    void OnDisable()
    {
        // This was done to make sure it does not appear as pressed gamepad button is first on the Update call (wonky things happen)
        gameObject.SetActive(false);

        // Puts back the mode that OnEnable saved, if an animator was found then.
        if (playerAnim != null)
        {
            playerAnim.updateMode = originalUpdateMode;
        }

        if (Camera.main != null && Camera.main.GetComponent<CameraBehaviour>() != null)
        {
            Camera.main.GetComponent<CameraBehaviour>().ItemBackPostPro();
        }
        else
        {
            Debug.LogWarning("Main Camera is null!");
        }

        FadeToMenu.gameObject.SetActive(false);
        FadeToMenu.color = Color.clear;

        // Marks the jump to be skipped so that the button used to close the menu does not also act
        // in gameplay.
        InputManager.SkipCurrentJump = true;

        // Started on GameManagerScript rather than on this component, because this object is
        // already inactive and so cannot run its own coroutines.
        GameManagerScript.Instant.StartCoroutine(OnExitDisableInputs());
    }

    /// <summary>
    /// Restores time and then blocks movement for 0.1 real seconds. MenuIsClosed only turns true
    /// after that wait, and DeactiveInputs is left set here.
    /// </summary>
    IEnumerator OnExitDisableInputs()
    {
        InputManager.DisableMovements   = true;
        InputManager.DeactiveInputs     = true;
        InputManager.SkipCurrentJump    = true;

        Time.timeScale = originalTimeScale;

        Debug.Log("Waiting on disable inputs");
        yield return new WaitForSecondsRealtime(0.1f);

        m_menuIsClosed = true;

        Debug.Log("Done waiting");

        InputManager.DisableMovements = false;
        InputManager.SkipCurrentJump = true;
    }

    /// <summary>
    /// Real-time wait, so it still counts down while timeScale is 0.
    /// </summary>
    IEnumerator CloseAfterDelay(float seconds)
    {
        yield return new WaitForSecondsRealtime(seconds);
        gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // Check if we cancel the menu, before doing anything else
        if (GameManagerScript.Instant.GetMenuCancelButtonDown() && !GameIsComplete)
        {
            // Cancel is only honoured before the puzzle is solved; deactivating the object runs
            // OnDisable's cleanup.
            AudioManager.AudioManagerInstant.Play("ButtonCancel");
            InputManager.SkipCurrentJump = true;
            gameObject.SetActive(false);
        }
        else
        {
            // At most one animation advances per frame, with combined-image movement taking
            // priority. Each one is driven by elapsed real seconds over its duration, e.g. 0.5 s
            // of 1.0 s gives 0.5.
            if (movingCompletedPieces)
            {
                completedPiecesTimeCounter += Time.unscaledDeltaTime;
                UpdateCompletedPiecesMovement(completedPiecesTimeCounter / completedPiecesMovDuration);
            }
            else if (autoPositioning)
            {
                autoPositioningTimeCounter += Time.unscaledDeltaTime;
                UpdatePiecesAutoPositioning(autoPositioningTimeCounter / autoPositioningDuration);
            }

            // TRANSLATION:
            float xAxis = Input.GetAxisRaw("MainMenuXAxis");
            float yAxis = Input.GetAxisRaw("MainMenuYAxis");
            Debug.Log("Translate x: " + xAxis + ", y: " + yAxis);

            // A 0.1 dead zone on each axis. Once both axes fall inside it after a move, the else
            // branch runs CheckDistances exactly once.
            if (!GameIsComplete && (Mathf.Abs(xAxis) > 0.1f || Mathf.Abs(yAxis) > 0.1f))
            {
                if (currentlySelected != null)
                {
                    translating = true;
                    currentlySelected.Translate(new Vector3(xAxis * GamepadMovementMultiplier, yAxis * GamepadMovementMultiplier, 0.0f));
                }
            }
            else if (!GameIsComplete && translating)
            {
                translating = false;
                CheckDistances();
            }

            // SELECTION:
            if (!GameIsComplete && Input.GetButtonDown("XboxRB"))
            {
                // RB and LB cycle forward and backward through active pieces, wrapping around at
                // the ends of the list.
                SelectNext();
            }
            else if (!GameIsComplete && Input.GetButtonDown("XboxLB"))
            {
                SelectPrev();
            }

            // ROTATION:
            if (!GameIsComplete && AllowRotations)
            {
                float rotationAxis = 0.0f;

                InputManager.ControllerTypes controllerType = InputManager.Instance.thisCurrentControllerType;

                // Only PS4 uses its own right-stick axis; every other controller type reads the
                // Xbox axis.
                switch (controllerType)
                {
                    default:
                        rotationAxis = Input.GetAxis("XboxRightStickX");
                        break;
                    case InputManager.ControllerTypes.PS4:
                        rotationAxis = Input.GetAxis("PS4RightStickX");
                        break;
                }

                if (Mathf.Abs(rotationAxis) > 0.1f)
                {
                    if (currentlySelected != null)
                    {
                        rotating = true;
                        // The stick value is negated, so pushing right turns the piece clockwise
                        // when Rotate treats positive values as counter-clockwise.
                        currentlySelected.Rotate(-rotationAxis * GamepadRotationMultiplier);
                    }
                }
                else if (rotating)
                {
                    rotating = false;
                    CheckDistances();
                }

                // Right mouse press stores the start point and release runs the check. While held,
                // horizontal motion rotates the piece, e.g. 20 px at multiplier 6 gives -12
                // degrees.
                if (Input.GetMouseButtonDown(1))
                {
                    previousMousePosition = Input.mousePosition;
                }
                else if (Input.GetMouseButtonUp(1))
                {
                    CheckDistances();
                }

                if (Input.GetMouseButton(1) && currentlySelected != null)
                {
                    Vector3 delta = Input.mousePosition - previousMousePosition;
                    currentlySelected.Rotate(-delta.x * GamepadRotationMultiplier / 10);
                    previousMousePosition = Input.mousePosition;
                }
            }
        }
    }

    /// <summary>
    /// Rotation test run after every distance check has passed. It requires all items and a
    /// selected piece, then combines the selected piece's own check with the average angle of the
    /// shown pieces.
    /// </summary>
    bool CheckRotations()
    {
        if (!playerHasAllItems || currentlySelected == null)
            return false;

        if (!AlsoCheckRotations)
            return true;

        bool ownSystem = currentlySelected.CheckRotation();


        if (ownSystem)
        {
            rotationAverage = 0.0f;
            foreach (var piece in Pieces)
            {
                if (!piece.AvailableInCurrentGame)
                    continue;

                if (piece.gameObject.activeSelf)
                {
                    // Each angle is taken within 180 degrees of TargetRotation, so pieces either side
                    // of 0/360 average near it; with AllowAnyRotationAverage set the average is
                    // computed but not used.
                    rotationAverage += TargetRotation + Mathf.DeltaAngle(TargetRotation, piece.GetRotation());
                }
            }

            // Example: TargetRotation 0 and three pieces at 350, 5 and 15 give -10 + 5 + 15 = 10,
            // then 10 / 3 ≈ 3.3, which is inside the default tolerance of 10.
            rotationAverage /= piecesEnabled;

            if (!AllowAnyRotationAverage)
            {
                return Mathf.Abs(rotationAverage - TargetRotation) < TargetRotationTolerance;
            }
        }

        return ownSystem;
    }

    /// <summary>
    /// Called when a move or turn input ends. It stops at the first available piece whose own
    /// distance check fails, and it starts auto-positioning only when every piece passes and
    /// CheckRotations also passes.
    /// </summary>
    public void CheckDistances()
    {
        // Once completion has been reached, later input releases cannot start a second
        // auto-positioning.
        if (m_minigameCompleted)
            return;

        if (!playerHasAllItems)
            return;

        bool passed = true;

        foreach (var piece in Pieces)
        {
            if (!piece.AvailableInCurrentGame)
                continue;

            bool check = piece.CheckDistances();

            if (!check)
            {
                passed = false;
                break;
            }
        }

        if (passed && CheckRotations())
        {
            StartPiecesAutoPositioning();
        }
    }

    void OnDrawGizmos()
    {
    }

    /// <summary>
    /// Runs when auto-positioning ends. It marks the items used, puts the combined image at the
    /// average local position of the available pieces with the reference piece's angle, moves the
    /// pieces under it, and schedules the close.
    /// </summary>
    void CompleteMinigame()
    {
        m_minigameCompleted = true;
        AudioManager.AudioManagerInstant.Play("GetItem");

        float averageX = 0.0f;
        float averageY = 0.0f;

        foreach (var piece in Pieces)
        {
            if (!piece.AvailableInCurrentGame)
                continue;

            GameManagerScript.Instant.SetCollectibleUsed(piece.AssociatedItem.ItemName, true, -1);

            averageX += piece.thisRectTransform.localPosition.x;
            averageY += piece.thisRectTransform.localPosition.y;
        }

        // Divides by TotalAvailable, so the position is a true average only when that count
        // matches the available pieces summed above.
        averageX /= TotalAvailable;
        averageY /= TotalAvailable;

        float rot = referencePiece.GetRotation();

        float auxcos = Mathf.Cos(PIdiv180 * rot);
        float auxsen = Mathf.Sin(PIdiv180 * rot);
        Vector3 totalOffset = new Vector3(auxcos * CompletedPiecesOffset.x - auxsen*CompletedPiecesOffset.y,
                                          auxsen * CompletedPiecesOffset.x + auxcos * CompletedPiecesOffset.y,
                                          0.0f);

        CompletedPieces.GetComponent<RectTransform>().localPosition = new Vector3(averageX, averageY);
        CompletedPieces.GetComponent<RectTransform>().localEulerAngles = new Vector3(0.0f, 0.0f, rot);
        CompletedPieces.SetActive(true);

        // Every piece, hidden or not, is reparented so that it turns together with the combined
        // image.
        foreach (var piece in Pieces)
        {
            piece.transform.SetParent(CompletedPieces.transform);
        }

        StartCompletedPiecesMovement();
        GameManagerScript.Instant.AddCollectible("Torn Photograph", true);
        GameManagerScript.Instant.SetCollectibleUsed("Torn Photograph", true, -1);

        // With default durations this closes after 1 + 1 + 5 = 7 real seconds, counted from this
        // call.
        StartCoroutine(CloseAfterDelay(autoPositioningDuration + completedPiecesMovDuration + timeToCloseAfterFinish));
    }

    /// <summary>
    /// Calls Select on the given piece even if it is already current. Only a change of piece
    /// deselects the old one and shifts it into lastSelected, which StartPiecesAutoPositioning uses
    /// as a fallback.
    /// </summary>
    public void SelectPiece(CombineMinigamePiece piece)
    {
        Debug.Log("currently selected: " + (currentlySelected == null? null : currentlySelected.gameObject.name) +
                 ", new to select: " + (piece == null ? null : piece.gameObject.name));

        if (piece == null)
            return;

        piece.Select();

        if (piece != currentlySelected)
        {
            // Deselect previous:
            if (currentlySelected != null)
            {
                currentlySelected.Deselect();
            }

            lastSelected = currentlySelected;
            currentlySelected = piece;
        }
    }

    /// <summary>
    /// Moves to the node after the current one, or to the first node when nothing is selected, then
    /// skips inactive or null entries with wrap-around. This relies on at least one active piece,
    /// which piecesEnabled &gt; 0 indicates after OnEnable.
    /// </summary>
    public void SelectNext()
    {
        if (piecesEnabled == 0)
            return;

        LinkedListNode<CombineMinigamePiece> node = null;

        if (currentlySelected == null)
        {
            node = Pieces.First;
        }
        else {
            node = Pieces.Find(currentlySelected);

            if (node == Pieces.Last)
            {
                node = Pieces.First;
            }
            else {
                node = node.Next;
            }
        }

        while (node.Value == null || (node.Value != null && !node.Value.gameObject.activeSelf))
        {
            if (node == Pieces.Last)
            {
                node = Pieces.First;
            }
            else {
                node = node.Next;
            }
        }

        SelectPiece(node.Value);
    }

    /// <summary>
    /// Mirror of SelectNext: it walks backward from the current node, or starts from the last node,
    /// wrapping from First to Last.
    /// </summary>
    public void SelectPrev()
    {
        if (piecesEnabled == 0)
            return;

        LinkedListNode<CombineMinigamePiece> node = null;

        if (currentlySelected == null)
        {
            node = Pieces.Last;
        }
        else {
            node = Pieces.Find(currentlySelected);

            if (node == Pieces.First)
            {
                node = Pieces.Last;
            }
            else {
                node = node.Previous;
            }
        }

        while (node.Value == null || (node.Value != null && !node.Value.gameObject.activeSelf))
        {
            if (node == Pieces.First)
            {

                node = Pieces.Last;
            }
            else {
                node = node.Previous;
            }
        }

        SelectPiece(node.Value);
    }

    /// <summary>
    /// Chooses the end angle for the combined image's turn so that it takes the shorter way.
    /// Example: start 350, target 0 gives delta1 = 350 and delta2 = 10, so the end is 360 and the
    /// turn is 10 degrees; start 20 gives 20 against 340, so the end is 0.
    /// </summary>
    public void StartCompletedPiecesMovement()
    {
        movingCompletedPieces               = true;
        completedPiecesRectTransform        = CompletedPieces.GetComponent<RectTransform>();
        completedPiecesInitialEulerAngles   = CompletedPieces.GetComponent<RectTransform>().localEulerAngles;

        // The piece should never be completed when angle is not between 0 and 180
        // (if undesired behaviour than a check should go here)
        float rotateDelta1 = completedPiecesInitialEulerAngles.z - TargetRotation;
        float rotateDelta2 = 360.0f + TargetRotation - completedPiecesInitialEulerAngles.z;
        targetRotationTemp  = Mathf.Abs(rotateDelta1) < Mathf.Abs(rotateDelta2) ? TargetRotation : 360.0f + TargetRotation;

        completedPiecesTargetEulerAngles    = new Vector3(0.0f, 0.0f, targetRotationTemp);
        completedPiecesTimeCounter = 0.0f;
        Debug.Log("rotateDelta1: " + rotateDelta1 + " rotateDelta2: " + rotateDelta2 + " targetRotationTemp: " + targetRotationTemp);
    }

    /// <summary>
    /// Lerps Euler angles directly, with the curve shaping progress; ending at target + 360 is what
    /// keeps the turn short. Curve values above 1 for inputs past 1 can overshoot on the last
    /// frame.
    /// </summary>
    public void UpdateCompletedPiecesMovement(float normalizedTime)
    {
        CompletedPieces.GetComponent<RectTransform>().localEulerAngles  = Vector3.Lerp(completedPiecesInitialEulerAngles,
                                                                                       completedPiecesTargetEulerAngles,
                                                                                       RotationCurve.Evaluate(normalizedTime));

        if (normalizedTime >= 1.0f)
        {
            movingCompletedPieces = false;
        }
    }

    /// <summary>
    /// Records start and end poses for every available piece except the reference one, which stays
    /// where it is. Each end position is the reference piece's position minus that piece's stored
    /// offset rotated by the reference piece's angle.
    /// </summary>
    void StartPiecesAutoPositioning(bool justCalculate = false)
    {
        autoPositioningTimeCounter = 0.0f;

        // The reference piece is the current selection, or the previous one when nothing is
        // selected.
        if (currentlySelected == null)
        {
            referencePiece = lastSelected;
        } else
        {
            referencePiece = currentlySelected;
        }

        currentlySelected.Deselect();

        // The lists are created once and then cleared, so earlier attempts leave no entries
        // behind.
        if (rectTransformsToAutoPosition == null)
        {
            rectTransformsToAutoPosition = new List<RectTransform>();
        }
        rectTransformsToAutoPosition.Clear();

        if (targetAutoPositions == null)
        {
            targetAutoPositions = new List<Vector3>();
        }
        targetAutoPositions.Clear();

        if (initialAutoPositions == null)
        {
            initialAutoPositions = new List<Vector3>();
        }
        initialAutoPositions.Clear();

        if (initialAutoRotations == null)
        {
            initialAutoRotations = new List<Vector3>();
        }
        initialAutoRotations.Clear();

        if (targetAutoRotations == null)
        {
            targetAutoRotations = new List<Vector3>();
        }
        targetAutoRotations.Clear();

        foreach (var piece in Pieces)
        {
            if (!piece.AvailableInCurrentGame || piece.PieceID == referencePiece.PieceID)
                continue;

            //------
            // Translation:
            //------

            rectTransformsToAutoPosition.Add(piece.thisRectTransform);
            initialAutoPositions        .Add(piece.thisRectTransform.localPosition);

            // Looks up this piece's offset through the reference piece's parallel lists of
            // associated objects and distances, matching on PieceID.
            int index = referencePiece.AssociatedObjects.FindIndex(x => x.PieceID == piece.PieceID);
            Debug.Log("Piece index for " + piece.PieceID + " with reference " + referencePiece.PieceID);

            Vector2 offsetVec = referencePiece.AssociatedDistancesToObjects[index];

            // 2D rotation of the offset by the reference angle. Example: offset (10, 0) at 90
            // degrees becomes (0, 10), so the target lies 10 units below the reference piece.
            float auxcos = Mathf.Cos(PIdiv180 * referencePiece.GetRotation());
            float auxsen = Mathf.Sin(PIdiv180 * referencePiece.GetRotation());
            Vector3 totalOffset = new Vector3(auxcos * offsetVec.x - auxsen * offsetVec.y,
                                              auxsen * offsetVec.x + auxcos * offsetVec.y,
                                              0.0f);

            targetAutoPositions       .Add(referencePiece.thisRectTransform.localPosition - totalOffset);

            //------
            // Rotation
            //------

            initialAutoRotations       .Add(new Vector3(0.0f, 0.0f, piece.GetRotation()));

            // The piece should never be completed when angle is not between 0 and 180
            // (if undesired behaviour than a check should go here)
            float rotateDelta1  = piece.GetRotation() - referencePiece.GetRotation();
            float rotateDelta2  = 360.0f + referencePiece.GetRotation() - piece.GetRotation();

            float refTargetRotation = Mathf.Abs(rotateDelta1) < Mathf.Abs(rotateDelta2) ? referencePiece.GetRotation() : 360.0f + referencePiece.GetRotation();

            if(refTargetRotation - piece.GetRotation() > 180){
               refTargetRotation -= 360;
            }

            Debug.Log("Ref rot: " + referencePiece.GetRotation() + " refTargetRot: " + refTargetRotation + " piecerot: " + piece.GetRotation());

            completedPiecesTargetEulerAngles    = new Vector3(0.0f, 0.0f, refTargetRotation);

            targetAutoRotations.Add(new Vector3(0.0f, 0.0f, refTargetRotation));
        }

        // When justCalculate is true, the poses are only recorded; otherwise Update starts
        // animating them and the puzzle locks.
        autoPositioning = !justCalculate;

        if (autoPositioning)
        {
            m_gameIsComplete = true;
        }
    }

    /// <summary>
    /// Moves and rotates each recorded piece linearly and fades all available pieces from
    /// InitialColor to FinalColor. Reaching 1 stops the animation and calls CompleteMinigame, which
    /// then starts the combined-image turn.
    /// </summary>
    void UpdatePiecesAutoPositioning(float normalizedTime)
    {
        for (int i = 0; i < rectTransformsToAutoPosition.Count; ++i)
        {
            rectTransformsToAutoPosition[i].localPosition   = Vector3.Lerp(
                                                                initialAutoPositions[i],
                                                                targetAutoPositions [i],
                                                                normalizedTime
                                                              );

            rectTransformsToAutoPosition[i].localEulerAngles = Vector3.Lerp(
                                                                initialAutoRotations[i],
                                                                targetAutoRotations[i],
                                                                normalizedTime
                                                              );
        }

        foreach (var piece in Pieces)
        {
            if (!piece.AvailableInCurrentGame)
                continue;

            piece.GetComponent<Image>().color = Color.Lerp(
                                                    InitialColor,
                                                    FinalColor,
                                                    normalizedTime
                                                );
        }

        if (normalizedTime >= 1.0f)
        {
            autoPositioning = false;
            CompleteMinigame();
        }
    }

    /// <summary>
    /// Copies a named preset into this component and its pieces. Missing names log an error and
    /// change nothing.
    /// </summary>
    public void SetCurrentSettingsFromSaved(string savedSettingsName)
    {
        CheckIfPiecesIsNull();

        CombineMinigameSettings settingsToLoad = SavedSettings.Find(x => x.SettingsName == savedSettingsName);

        if (settingsToLoad == null)
        {
            Debug.LogError("Tried to load settings from null object");
            return;
        }

        TargetRotation             = settingsToLoad.TargetRotation;
        TargetRotationTolerance    = settingsToLoad.TargetRotationTolerance;
        AllowAnyRotationAverage    = settingsToLoad.AllowAnyRotationAverage;
        AllowRotations             = settingsToLoad.AllowRotations;
        AlsoCheckRotations         = settingsToLoad.AlsoCheckRotations;
        CompletedPieces.GetComponent<Image>().sprite = settingsToLoad.CompletedPiecesImage;
        CompletedPieces.GetComponent<RectTransform>().sizeDelta = settingsToLoad.CompletedPiecesWidthHeight;
        CompletedPiecesOffset                   = settingsToLoad.CompletedPiecesOffset;
        InitialColor               = settingsToLoad.InitialColor;
        FinalColor                 = settingsToLoad.FinalColor;

        // Clears every ID first, so pieces beyond the preset keep no stale ID.
        foreach (var piece in Pieces)
        {
            piece.PieceID = string.Empty;
        }

        // Pieces are assigned in list order; a preset with more entries than pieces would run
        // pieceNode past the end.
        LinkedListNode<CombineMinigamePiece> pieceNode = Pieces.First;
        // IDs are set on all preset pieces before any piece's settings are applied, so every piece
        // already carries its new ID when the settings are applied.
        foreach (var set in settingsToLoad.Pieces)
        {
            pieceNode.Value.PieceID = set.pieceID;
            pieceNode = pieceNode.Next;
        }

        int availableCount = 0;
        pieceNode = Pieces.First;
        foreach (var set in settingsToLoad.Pieces)
        {
            Debug.Log("Setting up piece " + set.pieceID);
            pieceNode.Value.SetCurrentSettings(set);
            pieceNode.Value.AvailableInCurrentGame = true;
            ++availableCount;

            pieceNode = pieceNode.Next;
        }

        TotalAvailable = availableCount;

        // Any nodes left after the preset's entries are excluded from play, checks and saving.
        while (pieceNode != null)
        {
            pieceNode.Value.AvailableInCurrentGame = false;
            pieceNode = pieceNode.Next;
        }
    }

    /// <summary>
    /// Writes the current values into SettingsObjectToSaveInto. Only available pieces are saved, in
    /// list order, which is the same order in which loading assigns them back.
    /// </summary>
    public void SaveCurrentSettingsToSelectedScriptableObject()
    {
        SettingsObjectToSaveInto.TargetRotation = TargetRotation;
        SettingsObjectToSaveInto.TargetRotationTolerance = TargetRotationTolerance;
        SettingsObjectToSaveInto.AllowAnyRotationAverage = AllowAnyRotationAverage;
        SettingsObjectToSaveInto.AllowRotations = AllowRotations;
        SettingsObjectToSaveInto.AlsoCheckRotations = AlsoCheckRotations;
        SettingsObjectToSaveInto.CompletedPiecesImage = CompletedPieces.GetComponent<Image>().sprite;
        SettingsObjectToSaveInto.CompletedPiecesWidthHeight = CompletedPieces.GetComponent<RectTransform>().sizeDelta;
        SettingsObjectToSaveInto.CompletedPiecesOffset = CompletedPiecesOffset;
        SettingsObjectToSaveInto.InitialColor = InitialColor;
        SettingsObjectToSaveInto.FinalColor = FinalColor;

        SettingsObjectToSaveInto.Pieces.Clear();

        foreach (var piece in Pieces)
        {
            if (piece.AvailableInCurrentGame)
            {
                SettingsObjectToSaveInto.Pieces.Add(piece.GetCurrentSettings());
            }
        }
    }
}
