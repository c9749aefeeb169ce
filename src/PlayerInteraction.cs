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
        if (feetInteraction?.Other == info.Other) feetInteraction = null;
    }

    public void OnLeftEnter(OnTriggerDelegation info) {
        leftInteraction = info;
    }

    public void OnLeftExit(OnTriggerDelegation info) {
        if (leftInteraction?.Other == info.Other) leftInteraction = null;
    }

    public void OnRightEnter(OnTriggerDelegation info) {
        rightInteraction = info;
    }

    public void OnRightExit(OnTriggerDelegation info) {
        if (rightInteraction?.Other == info.Other) rightInteraction = null;
    }

    public void OnHeadEnter(OnTriggerDelegation info) {
        headInteraction = info;
    }
    public void OnHeadExit(OnTriggerDelegation info) {
        if (headInteraction?.Other == info.Other) headInteraction = null;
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
