/*
 * A door that opens only when the player flag for its type is set: the key flag, the
 * finished-puzzle flag or the secret-success flag. When that flag is set, DoorAnim slides the door
 * down and calls GameManager.NextRoom, whose fade clears those flags for the next room. Otherwise
 * a locked Key or Puzzle door shows its mission message, and a Secret door hands itself to the
 * UI's secret entry. Start must run CheckMessage so the right message is ready.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DoorObject : InteractObject
{
    SpriteRenderer spriteRenderer;
    [SerializeField] ObjectType type;
    [SerializeField] DoorType doorType;
    [SerializeField] string keyMissionMessage;
    [SerializeField] string puzzleMissionMessage;
    /// <summary>
    /// Chosen once in Start by CheckMessage; a Secret door never reads it.
    /// </summary>
    string currentMessage;
    /// <summary>
    /// Set true in Start and cleared when DoorAnim begins.
    /// </summary>
    public bool isInteract;

    public string secret = "7511";

    public enum DoorType
    {
        Key,
        Puzzle,
        Secret,
    }
    // Start is called before the first frame update
    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        isInteract = true;

        CheckMessage();
    }

    public override void Interact()
    {
        // Movement is blocked before any branch. Only a locked door's message sets currentDoorObject,
        // so GameManager's next mouse click closes it and restores CanMove; the code entry is freed
        // by closing it and an opening door by the room transition.
        GameManager.instance.currentGameState = GameManager.GameState.Interact;
        switch (doorType)
        {
            case DoorType.Key:
                if (GameManager.instance.playerInGame.isHaveKey)
                {
                    StartCoroutine(DoorAnim(2f));
                }
                else
                {
                    InGameUIManager.instance.ShowMessageBox(currentMessage);
                    GameManager.instance.currentDoorObject = this;
                }
                break;
            case DoorType.Puzzle:
                if (GameManager.instance.playerInGame.isFinishPuzzle)
                {
                    StartCoroutine(DoorAnim(2f));
                }
                else
                {
                    InGameUIManager.instance.ShowMessageBox(currentMessage);
                    GameManager.instance.currentDoorObject = this;
                }
                break;
            case DoorType.Secret:
                if (GameManager.instance.playerInGame.isSecretSucces)
                {
                    StartCoroutine(DoorAnim(2f));
                }
                else
                {
                    // Unlike the other locked branches, no message box is shown and
                    // currentDoorObject stays unset, so a mouse click in GameManager does not
                    // close this.
                    InGameUIManager.instance.EnableSecret(this);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// A Secret door matches no case and keeps the previous value of currentMessage.
    /// </summary>
    public void CheckMessage()
    {
        switch (doorType)
        {
            case DoorType.Key:
                currentMessage = keyMissionMessage;
                break;
            case DoorType.Puzzle:
                currentMessage = puzzleMissionMessage;
                break;
            default:
                break;
        }
    }



    /// <summary>
    /// Same eight-step pattern as the chest shake: the door moves right by 0.1 and back, twice, in
    /// seconds/8 steps.
    /// </summary>
    public IEnumerator InteractObjectShake(float seconds)
    {
        float[] mNewPositions = { 0.1f, 0, -0.1f, 0, 0.1f, 0, -0.1f, 0 };
        float time = seconds / 8;
        for (int i = 0; i < 8; i++)
        {
            var mElapsedTime = 0f;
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

    /// <summary>
    /// Shakes the camera, slides the door 2 units down in local space over time seconds, waits 0.5
    /// s, then starts the room change.
    /// </summary>
    public IEnumerator DoorAnim(float time)
    {
        // Cleared first so the door is reported as not interactable while it opens.
        isInteract = false;
        GameManager.instance.mainCamera.GetComponent<SmoothFollow2D>().ShakeCamera();
        var mElapsedTime = 0f;
        Vector2 mStartingPos = transform.localPosition;
        Vector2 mNewPos = mStartingPos;
        mNewPos.y -= 2;
        while (mElapsedTime < time)
        {
            transform.localPosition = Vector2.Lerp(mStartingPos, mNewPos, (mElapsedTime / time));
            mElapsedTime += Time.deltaTime;
            yield return null;
        }

        yield return new WaitForSeconds(0.5f);
        // Cleared before NextRoom so GameManager's click handler, which tests this field, does not
        // close a message box or restore CanMove during the fade.
        GameManager.instance.currentDoorObject = null;
        GameManager.instance.NextRoom();
    }

    #region GETTERS//SETTERS

    public override bool GetInteract()
    {
        return isInteract;
    }

    public override void SetInteract(bool value)
    {
        this.isInteract = value;
    }
    #endregion
}
