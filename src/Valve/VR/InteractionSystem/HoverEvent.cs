/*
 * Makes a SteamVR UIElement fire onHandClick when a hovering hand presses its interact action. It
 * also lets callers toggle an optional child called HoverEffect. The hover callbacks record which
 * hand is hovering, and both click paths pass that hand to the event.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Valve.VR.InteractionSystem
{
    public class HoverEvent : UIElement
    {
        GameObject objHoverEffect;

        protected override void Awake()
        {
            base.Awake();

            // Find searches only the direct children. If there is no child with this name,
            // objHoverEffect stays null and OnHover and OnRelease do nothing.
            Transform trHoverEffect = gameObject.transform.Find("HoverEffect");
            if (trHoverEffect != null)
            {
                objHoverEffect = trHoverEffect.gameObject;
            }
        }

        protected override void OnHandHoverBegin(Hand hand)
        {
            // Base hover handling is not called. Only the hand is recorded.
            currentHand = hand;
        }

        protected override void OnHandHoverEnd(Hand hand)
        {
            currentHand = null;
        }

        protected override void HandHoverUpdate(Hand hand)
        {
            // GetStateDown is true only on the frame of the press, so holding the button fires one
            // click.
            if (hand.uiInteractAction != null && hand.uiInteractAction.GetStateDown(hand.handType))
            {
                OnButtonClick();
            }
        }

        void OnButtonClick()
        {
            onHandClick.Invoke(currentHand);
        }

        public void Laser_Click(Hand hand)
        {
            // This passes currentHand rather than its argument. The value is null when no hand is
            // hovering.
            onHandClick.Invoke(currentHand);
        }

        //---------------------------------Effect------------------------------------
        bool IsHoverObject()
        {
            if (objHoverEffect == null)
            {
                return false;
            }

            return true;
        }

        public void OnHover()
        {
            if (IsHoverObject())
            {
                objHoverEffect.SetActive(true);
            }
        }
        public void OnRelease()
        {
            if (IsHoverObject())
            {
                objHoverEffect.SetActive(false);
            }
        }

    }
}
