/*
 * A rotatable totem in a four-totem puzzle. Interact starts SonarAnimation, which holds the game
 * in the Interact state and sends a sonar effect from the player to the totem. It then shakes the
 * totem, turns it a quarter turn clockwise, updates its sprite and checks the puzzle before giving
 * control back. CheckTotemPuzzle reads the totem list on GameManager; on a match it advances the
 * mission, sets the player's puzzle flag and shakes every totem. isInteract, read through
 * GetInteract, stays false while the animation runs.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TotemObjects : InteractObject
{


    public enum Direction
    {
        Up, Down, Left, Right
    }

    [SerializeField]
    private ObjectType type;

    [SerializeField]
    private Sprite downSprite;

    [SerializeField]
    private Sprite upSprite;

    [SerializeField]
    private Sprite leftSprite;

    [SerializeField]
    private Sprite rightSprite;

    private SpriteRenderer spriteRenderer;

    /// <summary>
    /// While this is false, Player.OnTriggerStay2D drops this totem as the current interact object.
    /// </summary>
    public bool isInteract;
    /// <summary>
    /// Set in the Inspector; Start shows the matching sprite.
    /// </summary>
    public Direction currentDirection;

    // Start is called before the first frame update
    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        CheckDirection();
    }

    private void CheckDirection()
    {
        switch (currentDirection)
        {
            case Direction.Up:
                spriteRenderer.sprite = upSprite;
                break;
            case Direction.Down:
                spriteRenderer.sprite = downSprite;
                break;
            case Direction.Left:
                spriteRenderer.sprite = leftSprite;
                break;
            case Direction.Right:
                spriteRenderer.sprite = rightSprite;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Turns clockwise, Up to Right to Down to Left to Up, so four interactions bring a totem back
    /// to where it started. The sprite changes only when CheckDirection runs afterwards.
    /// </summary>
    private void ChangeDirection()
    {
        switch (currentDirection)
        {
            case Direction.Up:
                currentDirection = Direction.Right;
                break;
            case Direction.Down:
                currentDirection = Direction.Left;
                break;
            case Direction.Left:
                currentDirection = Direction.Up;
                break;
            case Direction.Right:
                currentDirection = Direction.Down;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Reads indexes 0 to 3, so the list needs at least four entries. Every totem runs this after
    /// its own turn, so the solving turn can come from any of them.
    /// </summary>
    private void CheckTotemPuzzle()
    {
        List<TotemObjects> totemObjects = GameManager.instance.totemObjects;

        if (totemObjects[0].currentDirection == Direction.Up && totemObjects[2].currentDirection == Direction.Up &&
            totemObjects[1].currentDirection == Direction.Down && totemObjects[3].currentDirection == Direction.Down)
        {
            GameManager.instance.ChangeMission();
            GameManager.instance.playerInGame.isFinishPuzzle = true;

            for (int x = 0; x < totemObjects.Count; x++)
            {
                // Started on this component, but each enumerator moves its own totem's transform.
                StartCoroutine(totemObjects[x].InteractObjectShake(0.6f));
            }

        }

    }

    public override void Interact()
    {
        StartCoroutine(SonarAnimation());
    }

    /// <summary>
    /// Lerps toward newPosition; the last frame uses a fraction under 1, so the sonar stops just
    /// short of the target.
    /// </summary>
    public IEnumerator SonarMovement(Transform sonarTransform, Vector2 newPosition, float time)
    {
        float mElapsedTime = 0;
        Vector2 mStartingPos = sonarTransform.transform.position;

        while (mElapsedTime < time)
        {
            sonarTransform.transform.position = Vector2.Lerp(mStartingPos, newPosition, (mElapsedTime / time));
            mElapsedTime += Time.deltaTime;
            yield return null;

        }
    }

    /// <summary>
    /// Offsets are relative to the position at the start of each step: +0.1 moves right, 0 holds,
    /// -0.1 returns, 0 holds, and the pattern runs twice. At 0.6 seconds, each step lasts 0.075
    /// seconds.
    /// </summary>
    public IEnumerator InteractObjectShake(float seconds)
    {
        float[] mNewPositions = new float[] { 0.1f, 0f, -0.1f, 0f, 0.1f, 0f, -0.1f, 0f };
        float time = seconds / 8;

        for (int i = 0; i < 8; i++)
        {
            float mElapsedTime = 0;
            Vector2 mStartingPos = transform.position;
            Vector2 mNewPos = mStartingPos;

            mNewPos.x += mNewPositions[i];

            while (mElapsedTime < time)
            {
                transform.position = Vector2.Lerp(mStartingPos, mNewPos, (mElapsedTime / time));
                mElapsedTime += Time.deltaTime;
                yield return null;

            }
        }
    }

    public IEnumerator SonarAnimation()
    {
        GameManager.instance.currentGameState = GameManager.GameState.Interact;
        GameManager.instance.sonarParent.gameObject.SetActive(true);
        GameManager.instance.sonarParent.transform.position = GameManager.instance.playerInGame.transform.position;

        // Angle from the sonar, now at the player, to the totem. A totem straight above gives
        // Atan2(1, 0) = 90 degrees, which turns the sonar's x axis toward it.
        Vector3 mRelativePos = transform.position - GameManager.instance.sonarParent.transform.position;
        float mAngle = Mathf.Atan2(mRelativePos.y, mRelativePos.x) * Mathf.Rad2Deg;

        GameManager.instance.sonarParent.transform.rotation = Quaternion.AngleAxis(mAngle, Vector3.forward);

        Vector2 mNewPosSonar = transform.position;
        StartCoroutine(SonarMovement(GameManager.instance.sonarParent.transform, mNewPosSonar, 1.5f));

        GameManager.instance.sonarAnimator.SetTrigger("Play");

        isInteract = false;

        InGameUIManager.instance.CheckInteractPanel(false);

        // The shake starts 0.6 seconds in and lasts 0.6 seconds. The 1.2-second wait covers both
        // the shake and the 1.5-second sonar move, so the sonar is hidden 1.8 seconds in.
        yield return new WaitForSeconds(0.6f);

        StartCoroutine(InteractObjectShake(0.6f));

        yield return new WaitForSeconds(1.2f);
        GameManager.instance.sonarParent.gameObject.SetActive(false);

        ChangeDirection();
        CheckDirection();
        isInteract = true;

        //Check Done

        CheckTotemPuzzle();

        GameManager.instance.currentGameState = GameManager.GameState.CanMove;
    }

    public override bool GetInteract()
    {
        return isInteract;
    }

    public override void SetInteract(bool value)
    {
        isInteract = value;
    }
}
