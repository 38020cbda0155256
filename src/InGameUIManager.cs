/*
 * Drives the in-game panels: the interaction prompt, the NPC message box and the secret-code
 * entry. Other objects reach it through the static instance. For dialogue, each call to
 * ChangeMessageBoxText shows the next queued line of GameManager's current NPC. When the queue is
 * empty it closes the box, loads that NPC's next dialogue set, frees movement and calls
 * ChangeMission. For a secret door, EnableSecret stores the door in GameManager, CheckSecretInput
 * compares the typed code with it, and SuccessSecret opens the door and closes the panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InGameUIManager : MonoBehaviour
{
    public static InGameUIManager instance;
    [SerializeField] public GameObject interactPanel;
    [SerializeField] public GameObject messagePanel;
    [SerializeField] public GameObject secretPanel;
    [SerializeField] public Text messageBoxText;
    [SerializeField] public Image blackPanel;
    [SerializeField] public InputField secretInput;
    
    /// <summary>
    /// Only the first instance constructed becomes the shared instance; later ones leave it
    /// pointing at the first.
    /// </summary>
    public InGameUIManager()
    {
        if(instance == null)
        {
            instance = this;
        }
    }
    public void Initialize()
    {
        
    }
    public void CheckInteractPanel(bool active)
    {
        interactPanel.SetActive(active);
    }
    public void ChangeMessageBoxText()
    {
        // Each call shows the front line and removes it. With three queued lines, three calls show
        // them in order and the fourth takes the else branch.
        if(GameManager.instance.currentNPCObject.currentNpcDiaoluges.Count > 0)
        {
            messageBoxText.text = string.Empty;
            messageBoxText.text = GameManager.instance.currentNPCObject.currentNpcDiaoluges[0];
            GameManager.instance.currentNPCObject.currentNpcDiaoluges.RemoveAt(0);
        }
        else
        {
            messagePanel.SetActive(false);
            // This must run before currentNPCObject is cleared on the next line, because the NPC
            // is reached through that field.
            GameManager.instance.currentNPCObject.ChangeCurrentDiaoluges();
            GameManager.instance.currentNPCObject = null;
            GameManager.instance.currentGameState = GameManager.GameState.CanMove;
            GameManager.instance.ChangeMission();
        }
    }
    public void ShowMessageBox(string text)
    {
        messagePanel.SetActive(true);
        messageBoxText.text = text;
    }
    public void DestroyMessageBox()
    {
        messagePanel.SetActive(false);
    }
    public void EnableSecret(DoorObject secretObject)
    {
        secretPanel.SetActive(true);
        GameManager.instance.currentSecretObject = secretObject;
    }
    public void CheckSecretInput(string value)
    {
        // The comparison is an exact, case-sensitive string match. A wrong code tints the field
        // red, and it stays red until a correct submit.
        if (secretInput.text != GameManager.instance.currentSecretObject.secret)
        {
            secretInput.image.color = Color.red;
        }
        else
        {
            // A coroutine is used so the green tint can stay visible for one second before the
            // door acts.
            StartCoroutine(SuccessSecret());
        }
    }
    public IEnumerator SuccessSecret()
    {
        secretInput.image.color = Color.green;
        yield return new WaitForSeconds(1);
        secretInput.image.color = Color.white;
        // The panel was closed, or an earlier submit already opened the door, during the second.
        if (GameManager.instance.currentSecretObject == null)
        {
            yield break;
        }
        // The flag is set before ExitSecretPanel runs, which reads it and then leaves the game
        // state alone.
        GameManager.instance.playerInGame.isSecretSucces = true;
        GameManager.instance.currentSecretObject.Interact();
        ExitSecretPanel();
    }
    public void ExitSecretPanel()
    {
        // The text and the stored door are cleared so the next EnableSecret starts with an empty
        // field.
        secretInput.text = string.Empty;
        GameManager.instance.currentSecretObject = null;
        secretPanel.SetActive(false);
        // Closing the code entry frees movement; after the right code the room transition does.
        if (!GameManager.instance.playerInGame.isSecretSucces)
        {
            GameManager.instance.currentGameState = GameManager.GameState.CanMove;
        }
    }
}
