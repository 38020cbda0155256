/*
 * Runs the chest-opening sequence when the chest is interacted with. Interact starts
 * SonarAnimation, which puts the game into the Interact state, slides the shared sonar object from
 * the player to the chest and shakes the chest. It then swaps in the open-chest sprite and starts
 * ItemAnimation to lift the revealed item. ItemAnimation is the step that sets the state back to
 * CanMove. A key chest also advances the mission and gives the player the key; all of this shared
 * state lives on GameManager.instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChestObject : InteractObject
{
    [SerializeField] ObjectType type;
    [SerializeField] ChestItemType chestItemType;
    [SerializeField] Sprite keySprite;
    [SerializeField] Sprite torchSprite;
    [SerializeField] Sprite openChestSprite;
    [SerializeField] SpriteRenderer itemSpriteRenderer;
    SpriteRenderer spriteRenderer;
    /// <summary>
    /// Cleared as soon as the sonar sequence starts; the overrides at the end of the class read and
    /// write it.
    /// </summary>
    public bool isInteract; // Can we interact

    public enum ChestItemType
    {
        Key,
        Torch,
        Empty,
    }

    // Start is called before the first frame update
    void Start()
    {
        // SonarAnimation later writes the open-chest sprite to this renderer, so it must be set
        // before the first interaction.
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    public override void Interact()
    {
        // Returns at once; the whole sequence runs over later frames as a coroutine.
        StartCoroutine(SonarAnimation());
    }

    /// <summary>
    /// Empty clears the sprite, so the open chest shows nothing.
    /// </summary>
    public void CheckItemSprite(ChestItemType itemType)
    {
        switch (itemType)
        {
            case ChestItemType.Key:
                itemSpriteRenderer.sprite = keySprite;
                break;
            case ChestItemType.Torch:
                itemSpriteRenderer.sprite = torchSprite;
                break;
            case ChestItemType.Empty:
                itemSpriteRenderer.sprite = null;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Lerps the item's local position toward newPosition over time seconds, waits 0.5 s, hides the
    /// item and restores CanMove, ending the Interact state that SonarAnimation set.
    /// </summary>
    public IEnumerator ItemAnimation(Vector2 newPosition, float time)
    {
        var mElapsedTime = 0f;
        Vector2 mStartingPos = itemSpriteRenderer.transform.localPosition;
        while (mElapsedTime < time)
        {
            // The fraction is elapsed/time; with time 2 and 1 s elapsed, the item is halfway. The
            // loop exits before the fraction reaches 1, so the last position falls just short of
            // newPosition.
            itemSpriteRenderer.transform.localPosition = Vector2.Lerp(mStartingPos, newPosition, (mElapsedTime / time));
            mElapsedTime += Time.deltaTime;
            yield return null;
        }

        yield return new WaitForSeconds(0.5f);
        itemSpriteRenderer.gameObject.SetActive(false);
        GameManager.instance.currentGameState = GameManager.GameState.CanMove;
    }

    /// <summary>
    /// Same linear move as ItemAnimation, but in world space, with no wait, hiding or state change
    /// at the end.
    /// </summary>
    public IEnumerator SonarMovement(Transform sonarTransform, Vector2 newPosition, float time)
    {
        var mElapsedTime = 0f;
        Vector2 mStartingPos = sonarTransform.transform.position;
        while (mElapsedTime < time)
        {
            sonarTransform.transform.position = Vector2.Lerp(mStartingPos, newPosition, (mElapsedTime / time));
            mElapsedTime += Time.deltaTime;
            yield return null;
        }
    }

    public IEnumerator InteractObjectShake(float seconds)
    {
        // Each step starts from where the last one ended, so relative to the start the chest goes
        // +0.1, holds, back to 0, holds, and repeats once.
        float[] mNewPositions = { 0.1f, 0, -0.1f, 0, 0.1f, 0, -0.1f, 0 };
        // Eight equal steps; 0.6 s gives 0.075 s per step.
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

    public IEnumerator SonarAnimation()
    {
        GameManager.instance.currentGameState = GameManager.GameState.Interact;
        GameManager.instance.sonarParent.gameObject.SetActive(true);
        GameManager.instance.sonarParent.transform.position = GameManager.instance.playerInGame.transform.position;

        // The direction from the sonar, now at the player, to the chest. A chest straight above
        // gives Atan2(1, 0) = 90°, so the sonar is turned 90° about z.
        Vector3 mRelativePos = transform.position - GameManager.instance.sonarParent.transform.position;

        float mAngle = Mathf.Atan2(mRelativePos.y, mRelativePos.x) * Mathf.Rad2Deg;

        GameManager.instance.sonarParent.transform.rotation = Quaternion.AngleAxis(mAngle, Vector3.forward);

        Vector2 mNewPosSonar = this.transform.position;
        // Not awaited; the 1.5 s sonar move runs alongside the waits below.
        StartCoroutine(SonarMovement(GameManager.instance.sonarParent.transform, mNewPosSonar, 1.5f));
        GameManager.instance.sonarAnimator.SetTrigger("Play");
        isInteract = false;
        InGameUIManager.instance.CheckInteractPanel(false);
        // Timeline: the shake starts at 0.6 s and lasts 0.6 s. The sonar is hidden at 1.8 s, after
        // its 1.5 s move has finished.
        yield return new WaitForSeconds(0.6f);
        StartCoroutine(InteractObjectShake(0.6f));
        yield return new WaitForSeconds(1.2f);
        GameManager.instance.sonarParent.gameObject.SetActive(false);
        spriteRenderer.sprite = openChestSprite;
        // An Empty chest clears the item sprite, but ItemAnimation still runs, so CanMove returns
        // about 2.5 s later in every case.
        CheckItemSprite(chestItemType);
        Vector2 mNewPos = itemSpriteRenderer.transform.localPosition;
        mNewPos.y += 1f;
        StartCoroutine(ItemAnimation(mNewPos, 2f));

        // Only Key has an effect here; Torch and Empty grant nothing. The mission changes at once,
        // before the item animation ends.
        switch (chestItemType)
        {
            case ChestItemType.Key:
                GameManager.instance.ChangeMission();
                GameManager.instance.playerInGame.isHaveKey = true;
                break;
        }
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
