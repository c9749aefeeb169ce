using UnityEngine;

public class PlayerInteraction : MonoBehaviour {

    [HideInInspector] public OnTriggerDelegation feetInteraction;
    [HideInInspector] public OnTriggerDelegation leftInteraction;
    [HideInInspector] public OnTriggerDelegation rightInteraction;
    [HideInInspector] public OnTriggerDelegation headInteraction;

    /*
     * Functions used to setup the Player's interaction parts.
     */
    #region Interaction Stores

    public void OnFeetEnter(OnTriggerDelegation info) {
        feetInteraction = info;
    }

    public void OnFeetExit(OnTriggerDelegation info) {
        feetInteraction = null;
    }

    public void OnLeftEnter(OnTriggerDelegation info) {
        leftInteraction = info;
    }

    public void OnLeftExit(OnTriggerDelegation info) {
        leftInteraction = null;
    }

    public void OnRightEnter(OnTriggerDelegation info) {
        rightInteraction = info;
    }

    public void OnRightExit(OnTriggerDelegation info) {
        rightInteraction = null;
    }

    public void OnHeadEnter(OnTriggerDelegation info) {
        headInteraction = info;
    }
    public void OnHeadExit(OnTriggerDelegation info) {
        headInteraction = null;
    }

    #endregion
    /// <summary>
    /// Function returns a boolean based on whether the player is interacting 
    /// with the collider given. (If any part of the player is in contact with it.)
    /// </summary>
    /// <param name="collider"></param>
    /// <returns></returns>
    public bool InteractingWith(Collider2D collider) {
        if (feetInteraction != null && feetInteraction.Other == collider ||
            headInteraction != null && headInteraction.Other == collider ||
            leftInteraction != null && leftInteraction.Other == collider ||
            rightInteraction != null && rightInteraction.Other == collider) {
            return true;
        }
        return false;
    }
}
