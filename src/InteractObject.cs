/*
 * Base type for interactable scene objects. Each subclass defines its interaction and an
 * interactable flag.
 */
using UnityEngine;

public abstract class InteractObject : MonoBehaviour
{
    public enum ObjectType
    {
        NPC,
        Chest,
        Door,
        Totem
    }
    public abstract void Interact();
    public abstract bool GetInteract();
    public abstract void SetInteract(bool value);
}
