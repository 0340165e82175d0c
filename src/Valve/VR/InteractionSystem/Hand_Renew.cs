/*
 * Extends SteamVR's Hand so that grabbed objects snap to per-tool attachment points chosen by
 * name, and caches the HandEvent2 found under the spawned hand model. AttachObject builds an
 * AttachedObject record and detaches objects as its flags require. It then picks the attachment
 * transform and saves the rigidbody state, copied from the holding hand when the object is already
 * held. Finally it parents and positions the object according to the flags, stores the record and
 * notifies the object.
 */
using UnityEngine;

namespace Valve.VR.InteractionSystem
{
    public class Hand_Renew : Hand
    {
        HandEvent2 handEvent;

        /// <summary>
        /// Indexed by AttachList values, so the inspector order must match the enum and all eight
        /// slots must be filled when interactables use the hand attachment point.
        /// </summary>
        public Transform[] objectAttachmentPoints;

        private enum AttachList
        {
            Idle = 0,
            Ladle,
            Knife,
            Steak,
            Powder,
            Sauce,
            Spoon,
            Tongs
        };

        [SerializeField]
        Transform customHover;

        [SerializeField]
        Collider customCollHover;

        /// <summary>
        /// The base call runs first because it creates handModelInstance; if no HandEvent2 exists
        /// under the model, the field stays null.
        /// </summary>
        protected override void InitController()
        {
            base.InitController();
            handEvent = handModelInstance.transform.GetComponentInChildren<HandEvent2>();
        }

        /// <summary>
        /// The default flags snap the object, clear this hand, take it from the other hand, parent
        /// it and make it kinematic.
        /// </summary>
        public override void AttachObject(GameObject objectToAttach, GrabTypes grabbedWithType, AttachmentFlags flags = AttachmentFlags.SnapOnAttach | AttachmentFlags.DetachOthers | AttachmentFlags.DetachFromOtherHand | AttachmentFlags.ParentToHand | AttachmentFlags.TurnOnKinematic, Transform attachmentOffset = null)
        {
            Hand.AttachedObject attachedObject = new Hand.AttachedObject();
            attachedObject.attachmentFlags = flags;
            attachedObject.attachedOffsetTransform = attachmentOffset;
            
            if (flags == 0)
            {
                flags = AttachmentFlags.SnapOnAttach | AttachmentFlags.DetachOthers | AttachmentFlags.DetachFromOtherHand | AttachmentFlags.ParentToHand | AttachmentFlags.TurnOnKinematic;
            }
            CleanUpAttachedObjectStack();
            // Re-grabbing an object this hand already holds detaches it first, so it is never
            // listed twice.
            if (ObjectIsAttached(objectToAttach))
            {
                DetachObject(objectToAttach);
            }
            if (attachedObject.HasAttachFlag(AttachmentFlags.DetachFromOtherHand))
            {
                // Keeps both hands from holding the same object at once.
                otherHand.DetachObject(objectToAttach);
            }
            if (attachedObject.HasAttachFlag(AttachmentFlags.DetachOthers))
            {
                // Always removes entry 0; the loop ends only because DetachObject takes each entry
                // out of the list.
                while (attachedObjects.Count > 0)
                {
                    DetachObject(attachedObjects[0].attachedObject);
                }
            }
            if (currentAttachedObject)
            {
                // The object that had focus is told it lost it; DontRequireReceiver avoids an
                // error when it has no such handler.
                currentAttachedObject.SendMessage("OnHandFocusLost", this, SendMessageOptions.DontRequireReceiver);
            }
            attachedObject.attachedObject = objectToAttach;
            attachedObject.interactable = objectToAttach.GetComponent<Interactable>();
            // Defaults to the hand itself; this applies when there is no Interactable or it does
            // not ask for the hand attachment point.
            attachedObject.handAttachmentPointTransform = this.transform;
            if (attachedObject.interactable != null)
            {
                if (attachedObject.interactable.useHandObjectAttachmentPoint)
                {
                    // Name checks run in order and the first match wins, so a name containing both
                    // "Steak" and "Tongs" uses the Steak point. Contains is case-sensitive, so
                    // "Ladle" and "ladle" are both tested but only lowercase "knife" is.
                    if(objectToAttach.name.Contains("Steak"))
                    {
                        attachedObject.handAttachmentPointTransform = objectAttachmentPoints[(int)AttachList.Steak];
                    }
                    else if(objectToAttach.name.Contains("ladle") || objectToAttach.name.Contains("Ladle"))
                    {
                        attachedObject.handAttachmentPointTransform = objectAttachmentPoints[(int)AttachList.Ladle];
                    }
                    else if(objectToAttach.name.Contains("Powder"))
                    {
                        attachedObject.handAttachmentPointTransform = objectAttachmentPoints[(int)AttachList.Powder];
                    }
                    else if(objectToAttach.name.Contains("Sauce"))
                    {
                        attachedObject.handAttachmentPointTransform = objectAttachmentPoints[(int)AttachList.Sauce];
                    }
                    else if(objectToAttach.name.Contains("knife"))
                    {
                        attachedObject.handAttachmentPointTransform = objectAttachmentPoints[(int)AttachList.Knife];
                    }
                    else if(objectToAttach.name.Contains("Spoon"))
                    {
                        attachedObject.handAttachmentPointTransform = objectAttachmentPoints[(int)AttachList.Spoon];
                    }
                    else if(objectToAttach.name.Contains("Tongs"))
                    {
                        attachedObject.handAttachmentPointTransform = objectAttachmentPoints[(int)AttachList.Tongs];
                    }
                    else
                    {
                        // Any name that matches no tool uses the Idle point at index 0.
                        attachedObject.handAttachmentPointTransform = objectAttachmentPoints[(int)AttachList.Idle];
                    }
                }
                if (attachedObject.interactable.hideHandOnAttach)
                {
                    this.Hide();
                }
                // The skeleton, and below it the controller, is hidden only when the render model
                // shows it by default, and it is hidden non-permanently.
                if (attachedObject.interactable.hideSkeletonOnAttach && this.mainRenderModel != null && this.mainRenderModel.displayHandByDefault)
                {
                    bool permanent = false;
                    this.HideSkeleton(permanent);
                }
                if (attachedObject.interactable.hideControllerOnAttach && this.mainRenderModel != null && this.mainRenderModel.displayControllerByDefault)
                {
                    bool permanent = false;
                    this.HideController(permanent);
                }
                if (attachedObject.interactable.handAnimationOnPickup != 0)
                {
                    this.SetAnimationState(attachedObject.interactable.handAnimationOnPickup);
                }
            }
            // Null when the object sits at the scene root.
            attachedObject.originalParent = ((objectToAttach.transform.parent != null) ? objectToAttach.transform.parent.gameObject : null);
            attachedObject.attachedRigidbody = objectToAttach.GetComponent<Rigidbody>();
            if (attachedObject.attachedRigidbody != null)
            {
                // When another hand already holds the object, its saved kinematic, gravity and
                // parent values are copied, because by now that hand may have made the body
                // kinematic and reparented it.
                if (attachedObject.interactable != null && attachedObject.interactable.attachedToHand != null)
                {
                    for (int i = 0; i < attachedObject.interactable.attachedToHand.attachedObjects.Count; i++)
                    {
                        Hand.AttachedObject otherHandRecord = attachedObject.interactable.attachedToHand.attachedObjects[i];
                        if (otherHandRecord.interactable == attachedObject.interactable)
                        {
                            attachedObject.attachedRigidbodyWasKinematic = otherHandRecord.attachedRigidbodyWasKinematic;
                            attachedObject.attachedRigidbodyUsedGravity = otherHandRecord.attachedRigidbodyUsedGravity;
                            attachedObject.originalParent = otherHandRecord.originalParent;
                        }
                    }
                }
                else
                {
                    attachedObject.attachedRigidbodyWasKinematic = attachedObject.attachedRigidbody.isKinematic;
                    attachedObject.attachedRigidbodyUsedGravity = attachedObject.attachedRigidbody.useGravity;
                }
            }
            attachedObject.grabbedWithType = grabbedWithType;
            if (attachedObject.HasAttachFlag(AttachmentFlags.ParentToHand))
            {
                objectToAttach.transform.parent = this.transform;
                attachedObject.isParentedToHand = true;
            }
            else
            {
                attachedObject.isParentedToHand = false;
            }
            Quaternion rotation;
            if (attachedObject.HasAttachFlag(AttachmentFlags.SnapOnAttach))
            {
                // When attachmentOffset moves with the object, the object is turned so the
                // offset's rotation equals the attachment point's, then shifted so the offset
                // lands on the point.
                if (attachmentOffset != null)
                {
                    Quaternion rotationOffset = Quaternion.Inverse(attachmentOffset.transform.rotation) * objectToAttach.transform.rotation;
                    objectToAttach.transform.rotation = attachedObject.handAttachmentPointTransform.rotation * rotationOffset;
                    Vector3 positionOffset = objectToAttach.transform.position - attachmentOffset.transform.position;
                    objectToAttach.transform.position = attachedObject.handAttachmentPointTransform.position + positionOffset;
                }
                else
                {
                    objectToAttach.transform.rotation = attachedObject.handAttachmentPointTransform.rotation;
                    objectToAttach.transform.position = attachedObject.handAttachmentPointTransform.position;
                }
                // An Interactable may name a different transform to follow. Its offsets are stored
                // in the attachment point's local frame.
                Transform followTransform = objectToAttach.transform;
                if (attachedObject.interactable != null && attachedObject.interactable.handFollowTransform != null)
                {
                    followTransform = attachedObject.interactable.handFollowTransform;
                }
                attachedObject.initialPositionalOffset = attachedObject.handAttachmentPointTransform.InverseTransformPoint(followTransform.position);
                attachedObject.initialRotationalOffset = Quaternion.Inverse(attachedObject.handAttachmentPointTransform.rotation) * followTransform.rotation;
            }
            else if (attachmentOffset != null)
            {
                Quaternion rotationOffset = Quaternion.Inverse(attachmentOffset.transform.rotation) * objectToAttach.transform.rotation;
                rotation = attachedObject.handAttachmentPointTransform.rotation * rotationOffset;
                Quaternion rotationChange = rotation * Quaternion.Inverse(objectToAttach.transform.rotation);
                Vector3 positionOffset = rotationChange * objectToAttach.transform.position - rotationChange * attachmentOffset.transform.position;
                attachedObject.initialPositionalOffset = attachedObject.handAttachmentPointTransform.InverseTransformPoint(attachedObject.handAttachmentPointTransform.position + positionOffset);
                attachedObject.initialRotationalOffset = Quaternion.Inverse(attachedObject.handAttachmentPointTransform.rotation) * (attachedObject.handAttachmentPointTransform.rotation * rotationOffset);
            }
            else
            {
                // With neither snapping nor an offset, the current pose relative to the attachment
                // point is kept.
                attachedObject.initialPositionalOffset = attachedObject.handAttachmentPointTransform.InverseTransformPoint(objectToAttach.transform.position);
                attachedObject.initialRotationalOffset = Quaternion.Inverse(attachedObject.handAttachmentPointTransform.rotation) * objectToAttach.transform.rotation;
            }
            if (attachedObject.HasAttachFlag(AttachmentFlags.TurnOnKinematic) && attachedObject.attachedRigidbody != null)
            {
                attachedObject.collisionDetectionMode = attachedObject.attachedRigidbody.collisionDetectionMode;
                // Unity does not support Continuous detection on kinematic bodies, so it is
                // lowered to Discrete before the body turns kinematic; the original mode is kept
                // in the record.
                if (attachedObject.collisionDetectionMode == CollisionDetectionMode.Continuous)
                {
                    attachedObject.attachedRigidbody.collisionDetectionMode = CollisionDetectionMode.Discrete;
                }
                attachedObject.attachedRigidbody.isKinematic = true;
            }
            // Gravity is switched off only when TurnOffGravity is passed, which the default flags
            // do not include.
            if (attachedObject.HasAttachFlag(AttachmentFlags.TurnOffGravity) && attachedObject.attachedRigidbody != null)
            {
                attachedObject.attachedRigidbody.useGravity = false;
            }
            this.attachedObjects.Add(attachedObject);
            // Refreshes hovering now that this object is held.
            UpdateHovering();
            if (spewDebugText)
            {
                HandDebugLog("AttachObject " + objectToAttach);
            }
            // Sent last, so handlers see the finished record in attachedObjects.
            objectToAttach.SendMessage("OnAttachedToHand", this, SendMessageOptions.DontRequireReceiver);
        }
    }
}
