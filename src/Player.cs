/*
 * Moves and animates the player from the arrow keys, and tracks which interactable object it is
 * standing in. Each frame that GameManager is in CanMove, CheckInput turns the held keys into one
 * of eight directions or Idle. Move then drains speed in room 3, ends the game when speed reaches
 * zero, and translates by the vector that ChangeAnimatorState picks while it sets the animator
 * flags. Idle hands off to CheckIdleState, which chooses an idle pose from lastDir. The trigger
 * callbacks keep GameManager.currentInteractObject and the interact panel in step with the object
 * the player overlaps.
 */
using UnityEngine;

public class Player : MonoBehaviour
{

    public enum Direction
    {
        Up, Down, Left, Right, LeftUp, RightUp, LeftDown, RightDown, Idle
    }

    public Animator animator;
    public SpriteRenderer spriteRenderer;
    /// <summary>
    /// Direction for the current frame; it is reset to Idle whenever no arrow key is held.
    /// </summary>
    public Direction dir = Direction.Idle;
    /// <summary>
    /// Last walking direction, kept through Idle frames. CheckInput only ever assigns it non-Idle
    /// values, so CheckIdleState can pick the pose that faces the way the player last walked.
    /// </summary>
    public Direction lastDir = Direction.Down;

    /// <summary>
    /// Progress flags kept on the player for other scripts; TotemObjects sets isFinishPuzzle when
    /// the totem puzzle is solved.
    /// </summary>
    public bool isHaveKey;
    public bool isFinishPuzzle;
    public bool isSecretSucces;
    /// <summary>
    /// Set once by Move when speed runs out; it stops both the room 3 drain and any repeated
    /// GameOver call.
    /// </summary>
    public bool death;

    /// <summary>
    /// Units per second along each axis, and also the room 3 countdown: Move lowers it there and
    /// treats zero as death.
    /// </summary>
    [SerializeField]
    private float speed = 10;

    // Start is called before the first frame update
    void Start()
    {
        // Replaces any references assigned in the Inspector with the components on this same
        // GameObject.
        animator = GetComponent<Animator>();
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    private void Update()
    {
        // Input, movement and the room 3 speed drain all run only in CanMove, so they pause while
        // an interaction sets another state.
        if (GameManager.instance.currentGameState == GameManager.GameState.CanMove)
        {
            CheckInput();
        }
    }

    private void CheckInput()
    {
        // Diagonals are tested before single keys so that two held keys win. With opposite keys
        // held, the earlier branch wins: Up plus Down gives Up, Left plus Right gives Left, and
        // Up, Left and Right together give LeftUp.
        if (Input.GetKey(KeyCode.UpArrow) && Input.GetKey(KeyCode.LeftArrow))
        {
            dir = Direction.LeftUp;
            lastDir = Direction.LeftUp;
        }
        else if (Input.GetKey(KeyCode.UpArrow) && Input.GetKey(KeyCode.RightArrow))
        {
            dir = Direction.RightUp;
            lastDir = Direction.RightUp;
        }
        else if (Input.GetKey(KeyCode.DownArrow) && Input.GetKey(KeyCode.LeftArrow))
        {
            dir = Direction.LeftDown;
            lastDir = Direction.LeftDown;
        }
        else if (Input.GetKey(KeyCode.DownArrow) && Input.GetKey(KeyCode.RightArrow))
        {
            dir = Direction.RightDown;
            lastDir = Direction.RightDown;
        }
        else if (Input.GetKey(KeyCode.UpArrow))
        {
            dir = Direction.Up;
            lastDir = Direction.Up;
        }
        else if (Input.GetKey(KeyCode.DownArrow))
        {
            dir = Direction.Down;
            lastDir = Direction.Down;
        }
        else if (Input.GetKey(KeyCode.LeftArrow))
        {
            dir = Direction.Left;
            lastDir = Direction.Left;
        }
        else if (Input.GetKey(KeyCode.RightArrow))
        {
            dir = Direction.Right;
            lastDir = Direction.Right;
        }
        else
        {
            // lastDir is left unchanged so the idle pose faces the last walk.
            dir = Direction.Idle;
        }
        // Runs on idle frames too, so the room 3 drain keeps going while the player stands still.
        Move();
    }

    private void Move()
    {
        if (GameManager.instance.currentRoom == 3 && !death)
        {
            // Drains 0.5 per second at any frame rate: from the default of 10, speed reaches zero
            // after 20 seconds of CanMove time in room 3.
            speed -= 0.05f * Time.deltaTime * 10;
        }

        // Clamped to zero so the Translate below never moves the player backwards. Runs once: death
        // starts the game over.
        if (speed <= 0 && !death)
        {
            speed = 0;
            death = true;
            GameManager.instance.GameOver();
        }

        // Zero by default, so an Idle frame translates nothing.
        Vector2 newPosition = new Vector2(0, 0);
        ChangeAnimatorState(ref newPosition);


        // Translate works in the object's local space; with speed 10, a Right frame lasting 0.02
        // seconds moves 0.2 units.
        transform.Translate(newPosition * speed * Time.deltaTime);
    }

    /// <summary>
    /// Writes the move vector for dir and shows its walk pose, clearing the other walk flags and
    /// every idle flag. The four diagonals share the side pose, which flipX turns to face left or
    /// right; Up and Down leave flipX, so the side idle keeps facing the last way walked. Idle
    /// leaves the vector at zero and shows the idle pose.
    /// </summary>
    private void ChangeAnimatorState(ref Vector2 newPosition)
    {
        switch (dir)
        {
            case Direction.Up:
                newPosition = new Vector2(0, 1);
                break;
            case Direction.Down:
                newPosition = new Vector2(0, -1);
                break;
            case Direction.Left:
                newPosition = new Vector2(-1, 0);
                break;
            case Direction.Right:
                newPosition = new Vector2(1, 0);
                break;
            case Direction.LeftUp:
                newPosition = new Vector2(-1, 1);
                break;
            case Direction.RightUp:
                newPosition = new Vector2(1, 1);
                break;
            case Direction.LeftDown:
                newPosition = new Vector2(-1, -1);
                break;
            case Direction.RightDown:
                newPosition = new Vector2(1, -1);
                break;
            // Only Idle lands here. Returning skips the walk flags, which CheckIdleState clears
            // itself.
            default:
                CheckIdleState();
                return;
        }

        animator.SetBool("IsWalkUp", dir == Direction.Up);
        animator.SetBool("IsWalkDown", dir == Direction.Down);
        // True for Left, Right and all four diagonals.
        animator.SetBool("IsWalkSide", dir != Direction.Up && dir != Direction.Down);
        animator.SetBool("IsIdleUp", false);
        animator.SetBool("IsIdleDown", false);
        animator.SetBool("IsIdleSide", false);

        if (newPosition.x != 0)
        {
            spriteRenderer.flipX = newPosition.x < 0;
        }
    }

    /// <summary>
    /// Clears every walk flag and turns on exactly one idle flag from lastDir: Up gives IsIdleUp,
    /// Down gives IsIdleDown, and the side and diagonal directions give IsIdleSide. If lastDir were
    /// Idle, no idle flag would change.
    /// </summary>
    private void CheckIdleState()
    {
        animator.SetBool("IsWalkUp", false);
        animator.SetBool("IsWalkDown", false);
        animator.SetBool("IsWalkSide", false);

        switch (lastDir)
        {
            case Direction.Up:
                animator.SetBool("IsIdleUp", true);
                animator.SetBool("IsIdleDown", false);
                animator.SetBool("IsIdleSide", false);
                break;
            case Direction.Down:
                animator.SetBool("IsIdleUp", false);
                animator.SetBool("IsIdleDown", true);
                animator.SetBool("IsIdleSide", false);
                break;
            case Direction.Left:
                animator.SetBool("IsIdleUp", false);
                animator.SetBool("IsIdleDown", false);
                animator.SetBool("IsIdleSide", true);
                break;
            case Direction.Right:
                animator.SetBool("IsIdleUp", false);
                animator.SetBool("IsIdleDown", false);
                animator.SetBool("IsIdleSide", true);
                break;
            case Direction.LeftUp:
                animator.SetBool("IsIdleUp", false);
                animator.SetBool("IsIdleDown", false);
                animator.SetBool("IsIdleSide", true);
                break;
            case Direction.LeftDown:
                animator.SetBool("IsIdleUp", false);
                animator.SetBool("IsIdleDown", false);
                animator.SetBool("IsIdleSide", true);
                break;
            case Direction.RightUp:
                animator.SetBool("IsIdleUp", false);
                animator.SetBool("IsIdleDown", false);
                animator.SetBool("IsIdleSide", true);
                break;
            case Direction.RightDown:
                animator.SetBool("IsIdleUp", false);
                animator.SetBool("IsIdleDown", false);
                animator.SetBool("IsIdleSide", true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Runs every physics step while the player overlaps a collider. A collider tagged
    /// InteractObject must carry an InteractObject component, or the GetInteract call fails. An
    /// object that reports no interaction, such as a totem in the middle of its animation, is
    /// cleared so it cannot be picked, and the panel is left as it is.
    /// </summary>
    private void OnTriggerStay2D(Collider2D collider)
    {
        if (collider.gameObject.CompareTag("InteractObject"))
        {
            GameManager.instance.currentInteractObject = collider.gameObject.GetComponent<InteractObject>();
            if (GameManager.instance.currentInteractObject.GetInteract())
            {
                InGameUIManager.instance.CheckInteractPanel(true);
            }
            else
            {
                GameManager.instance.currentInteractObject = null;
            }
        }

    }

    /// <summary>
    /// Clears the current object whichever tagged collider was left; if the player still overlaps
    /// another one, the next OnTriggerStay2D sets it again.
    /// </summary>
    private void OnTriggerExit2D(Collider2D collider)
    {
        if (collider.gameObject.CompareTag("InteractObject"))
        {
            InGameUIManager.instance.CheckInteractPanel(false);
            GameManager.instance.currentInteractObject = null;
        }
    }
}
