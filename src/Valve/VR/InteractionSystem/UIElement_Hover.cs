/*
 * Button built on UIElement that reacts to both hands and a laser: a hand click fires when the UI
 * interact action goes down while that hand hovers, and a laser click fires through Laser_Click,
 * which also plays a button sound. A child named HoverEffect, if present, is shown by the OnHover
 * message and hidden by OnRelease, such as those sent by Interactive_Hover.
 */
using UnityEngine;

namespace Valve.VR.InteractionSystem
{
    public class UIElement_Hover : UIElement
    {
        private GameObject objHoverEffect;

        protected override void Awake()
        {
            base.Awake();

            // Without such a child objHoverEffect stays null, and OnHover and OnRelease do
            // nothing.
            Transform trHover = gameObject.transform.Find("HoverEffect");
            if(trHover != null)
            {
                objHoverEffect = trHover.gameObject;
            }
        }    

        protected override void OnHandHoverBegin(Hand hand)
        {
            currentHand = hand;
        }


        protected override void OnHandHoverEnd(Hand hand)
        {
            currentHand = null;
        }


        protected override void HandHoverUpdate(Hand hand)
        {
            // GetStateDown is true only on the frame the action is pressed, so holding the button
            // clicks once.
            if (hand.uiInteractAction != null && hand.uiInteractAction.GetStateDown(hand.handType))
            {
                OnButtonClick();
            }
        }


        private void OnButtonClick()
        {
            onHandClick.Invoke(currentHand);
        }

        public void Laser_Click(Hand hand)
        {
            GameMgr.GetInstance().PlayOntShotSound(SoundEffect.UI_Button);
            // The value passed is currentHand, not the hand argument, so it is the hand that began
            // hovering, or null after hover ends.
            onHandClick.Invoke(currentHand);
        }

        private bool IsHoverObject()
        {
            if(objHoverEffect == null)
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
