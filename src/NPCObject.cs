/*
 * NPC that plays its dialogue one set at a time. Awake takes its sets from DiaolugesScript by NPC
 * type and queues the first one. Interact puts the game in the MessageBox state, registers itself
 * as the current NPC and shows the first line through InGameUIManager. InGameUIManager later calls
 * ChangeCurrentDiaoluges to queue the next set.
 */
using System.Collections.Generic;
using UnityEngine;

public class NPCObject : InteractObject
{
    public DiaolugesScript.NPCType npcType;
    public Diaoluges[] diaoluges;
    public List<string> currentNpcDiaoluges = new List<string>();
    public bool isInteract;
    public int diaolugeIndex;
    public void Awake()
    {
        GetDiaoluges();
        ChangeCurrentDiaoluges();
    }
    
    public override void Interact()
    {
        GameManager.instance.currentGameState = GameManager.GameState.MessageBox;
        GameManager.instance.currentNPCObject = this;
        InGameUIManager.instance.CheckInteractPanel(false);
        // After this, GetInteract returns false until SetInteract(true) is called again.
        isInteract = false;
        InGameUIManager.instance.messagePanel.SetActive(true);
        InGameUIManager.instance.ChangeMessageBoxText();
    }
    
    public void GetDiaoluges()
    {
        for (int a = 0; a < DiaolugesScript.instance.diaoluges.Length; a++)
        {
            // The loop does not stop at a match, so if several entries share this type, the last
            // one wins.
            if (DiaolugesScript.instance.diaoluges[a].NPCType == npcType)
            {
                diaoluges = DiaolugesScript.instance.diaoluges[a].diaoluges;
            }
        }
    }
    /// <summary>
    /// Replaces the queue with set diaolugeIndex and then advances the index. At index 0 it loads
    /// set 0 and leaves 1, so the next call loads set 1.
    /// </summary>
    public void ChangeCurrentDiaoluges()
    {
        currentNpcDiaoluges.Clear();
        for (int a = 0; a < diaoluges[diaolugeIndex].diaoluges.Length; a++)
        {
            currentNpcDiaoluges.Add(diaoluges[diaolugeIndex].diaoluges[a]);
        }
        diaolugeIndex++;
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
