// Stand-in for the SteamVR Interaction System (Valve.VR.InteractionSystem) as this project modified
// it, written for this project's scripts: not Valve's code. A hand hovers the nearest enabled
// Interactable within its reach and sends it the hover messages; a grab while hovering lets the
// Throwable attach the object (OnAttachedToHand), letting go detaches it (OnDetachedFromHand), and
// the Throwable hands both on to its ThrowObject (OnPickHand/OnDetachHand); an object whose
// Interactable is destroyed is let go of. A UI press while hovering a UIElement invokes its
// onHandClick. The host moves the hands and presses the actions.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Valve.VR.InteractionSystem
{
    public enum GrabTypes { None, Trigger, Pinch, Grip, Scripted }

    public class UnityEventHand : UnityEvent<Hand> { }

    public class RenderModel : MonoBehaviour
    {
        public bool displayHandByDefault = true;
        public bool displayControllerByDefault = true;
    }

    public class InteractableHoverEvents : MonoBehaviour { }

    public class Interactable : MonoBehaviour
    {
        public bool useHandObjectAttachmentPoint = true;
        public bool hideHandOnAttach = true;
        public bool hideSkeletonOnAttach;
        public bool hideControllerOnAttach;
        public int handAnimationOnPickup;
        public Transform handFollowTransform;
        [NonSerialized] public Hand attachedToHand;
        [NonSerialized] public bool isHovering;
        [NonSerialized] public bool wasHovering;

        protected virtual void Start() { }
        protected virtual void Update() { }
        protected virtual void OnHandHoverBegin(Hand hand) { isHovering = true; }
        protected virtual void OnHandHoverEnd(Hand hand) { isHovering = false; }
        protected virtual void HandHoverUpdate() { }
        protected virtual void OnAttachedToHand(Hand hand) { attachedToHand = hand; }
        protected virtual void OnDetachedFromHand(Hand hand) { attachedToHand = null; }
    }

    [RequireComponent(typeof(Interactable))]
    public class Throwable : MonoBehaviour
    {
        public Hand.AttachmentFlags attachmentFlags = Hand.AttachmentFlags.ParentToHand | Hand.AttachmentFlags.DetachFromOtherHand | Hand.AttachmentFlags.TurnOnKinematic;
        public Transform attachmentOffset;
        public bool restoreOriginalParent;
        /// <summary>The item told of pick-up and release; the ThrowObject on this object when not set.</summary>
        public ThrowObject attachObject;

        ThrowObject Target() { return attachObject != null ? attachObject : GetComponent<ThrowObject>(); }

        protected virtual void HandHoverUpdate(Hand hand)
        {
            GrabTypes grab = hand.GetGrabStarting();
            if (grab != GrabTypes.None) hand.AttachObject(gameObject, grab, attachmentFlags, attachmentOffset);
        }

        protected virtual void HandAttachedUpdate(Hand hand)
        {
            if (hand.IsGrabEnding(gameObject)) hand.DetachObject(gameObject, restoreOriginalParent);
        }

        protected virtual void OnAttachedToHand(Hand hand)
        {
            ThrowObject target = Target();
            if (target != null) target.OnPickHand(hand);
        }

        /// <summary>
        /// No release velocity is given here. SteamVR's Throwable sets the Rigidbody's velocity
        /// from the hand's estimated motion so the object flies off; this one only passes the hand
        /// on to the ThrowObject.
        /// </summary>
        protected virtual void OnDetachedFromHand(Hand hand)
        {
            ThrowObject target = Target();
            if (target != null) target.OnDetachHand(hand);
        }
    }

    [RequireComponent(typeof(Interactable))]
    public class UIElement : MonoBehaviour
    {
        public UnityEventHand onHandClick = new UnityEventHand();
        protected Hand currentHand;

        protected virtual void Awake() { }
        protected virtual void OnHandHoverBegin(Hand hand) { currentHand = hand; }
        protected virtual void OnHandHoverEnd(Hand hand) { currentHand = null; }

        protected virtual void HandHoverUpdate(Hand hand)
        {
            if (hand.uiInteractAction != null && hand.uiInteractAction.GetStateDown(hand.handType)) onHandClick.Invoke(hand);
        }
    }

    /// <summary>A knob or lever: each grab turns it all the way, to its maximum angle and back to
    /// its minimum, and calls onMaxAngle or onMinAngle.</summary>
    [RequireComponent(typeof(Interactable))]
    public class CircularDrive : MonoBehaviour
    {
        public float minAngle = 0f;
        public float maxAngle = 90f;
        public float outAngle;
        public UnityEvent onMinAngle = new UnityEvent();
        public UnityEvent onMaxAngle = new UnityEvent();

        protected virtual void HandHoverUpdate(Hand hand)
        {
            if (hand.GetGrabStarting() == GrabTypes.None) return;
            bool toMax = outAngle < maxAngle;
            outAngle = toMax ? maxAngle : minAngle;
            // It turns about the local y axis and jumps to the end angle with no regard for how
            // the hand moves. SteamVR's CircularDrive follows the hand around its chosen axis of
            // rotation.
            transform.localRotation = Quaternion.Euler(0f, outAngle, 0f);
            (toMax ? onMaxAngle : onMinAngle).Invoke();
        }
    }

    public class Hand : MonoBehaviour
    {
        [Flags]
        public enum AttachmentFlags
        {
            SnapOnAttach = 1 << 0,
            DetachOthers = 1 << 1,
            DetachFromOtherHand = 1 << 2,
            ParentToHand = 1 << 3,
            VelocityMovement = 1 << 4,
            TurnOnKinematic = 1 << 5,
            TurnOffGravity = 1 << 6,
        }

        public const AttachmentFlags defaultAttachmentFlags = AttachmentFlags.ParentToHand | AttachmentFlags.DetachOthers | AttachmentFlags.DetachFromOtherHand | AttachmentFlags.TurnOnKinematic | AttachmentFlags.SnapOnAttach;

        public struct AttachedObject
        {
            public GameObject attachedObject;
            public Interactable interactable;
            public Rigidbody attachedRigidbody;
            public CollisionDetectionMode collisionDetectionMode;
            public bool attachedRigidbodyWasKinematic;
            public bool attachedRigidbodyUsedGravity;
            public GameObject originalParent;
            public bool isParentedToHand;
            public GrabTypes grabbedWithType;
            public AttachmentFlags attachmentFlags;
            public Vector3 initialPositionalOffset;
            public Quaternion initialRotationalOffset;
            public Transform attachedOffsetTransform;
            public Transform handAttachmentPointTransform;

            public bool HasAttachFlag(AttachmentFlags flag) { return (attachmentFlags & flag) == flag; }
        }

        public SteamVR_Input_Sources handType;
        public Hand otherHand;
        /// <summary>How near (metres) an Interactable's collider must be to be hovered.</summary>
        public float hoverSphereRadius = 0.1f;
        public SteamVR_Action_Boolean uiInteractAction = SteamVR_Input._default.inActions.InteractUI;
        public GameObject handModelInstance;
        public RenderModel mainRenderModel;
        public bool spewDebugText;
        public List<AttachedObject> attachedObjects = new List<AttachedObject>();
        Interactable m_hovering;
        int m_grabFrame = -1, m_releaseFrame = -1;
        bool m_gripHeld;

        public GameObject currentAttachedObject
        {
            get
            {
                CleanUpAttachedObjectStack();
                return attachedObjects.Count > 0 ? attachedObjects[attachedObjects.Count - 1].attachedObject : null;
            }
        }

        /// <summary>The host closes the hand's grip: a grab starts in the next frame.</summary>
        public void PressGrab()
        {
            m_gripHeld = true;
            m_grabFrame = Engine.FrameCount + 1;
            SteamVR_Input._default.inActions.GrabPinch.Set(handType, true);
        }

        /// <summary>The host opens the hand: what it holds is let go in the next frame.</summary>
        public void ReleaseGrab()
        {
            m_gripHeld = false;
            m_releaseFrame = Engine.FrameCount + 1;
            SteamVR_Input._default.inActions.GrabPinch.Set(handType, false);
        }

        /// <summary>The host presses and lets go of the UI button: a click in the next frame.</summary>
        public void Click()
        {
            uiInteractAction.Set(handType, true);
            uiInteractAction.Set(handType, false);
        }

        public GrabTypes GetGrabStarting(GrabTypes explicitType = GrabTypes.None)
        {
            // The argument is ignored, and a grab reports Grip only in the frame after PressGrab.
            // SteamVR's Hand reports Pinch or Grip from the action that started the grab.
            return m_grabFrame == Engine.FrameCount ? GrabTypes.Grip : GrabTypes.None;
        }

        public GrabTypes GetButton() { return m_gripHeld ? GrabTypes.Grip : GrabTypes.None; }

        /// <summary>
        /// Ending is tied to the frame after ReleaseGrab for every held object. In SteamVR's Hand
        /// it depends on the grab type each object was attached with.
        /// </summary>
        public bool IsGrabEnding(GameObject attached) { return m_releaseFrame == Engine.FrameCount && ObjectIsAttached(attached); }

        protected virtual void Start() { InitController(); }

        protected virtual void InitController() { }

        protected virtual void Update()
        {
            UpdateHovering();
            if (m_hovering != null) m_hovering.gameObject.SendMessage("HandHoverUpdate", this, SendMessageOptions.DontRequireReceiver);
            foreach (AttachedObject a in attachedObjects.ToArray())
            {
                if (a.attachedObject == null) continue;
                // An object whose Interactable was destroyed is let go of.
                if ((object)a.interactable != null && a.interactable == null) { DetachObject(a.attachedObject); continue; }
                a.attachedObject.SendMessage("HandAttachedUpdate", this, SendMessageOptions.DontRequireReceiver);
                if (a.HasAttachFlag(AttachmentFlags.VelocityMovement) && !a.isParentedToHand && ObjectIsAttached(a.attachedObject))
                {
                    // With VelocityMovement the object is set straight to the hand's pose each
                    // frame. SteamVR's Hand instead drives the object's Rigidbody velocity toward
                    // that pose.
                    a.attachedObject.transform.position = a.handAttachmentPointTransform.TransformPoint(a.initialPositionalOffset);
                    a.attachedObject.transform.rotation = a.handAttachmentPointTransform.rotation * a.initialRotationalOffset;
                }
            }
        }

        /// <summary>How far the point is from the interactable's enabled colliders (none: out of reach).</summary>
        static float Distance(Vector3 p, Interactable i)
        {
            float best = float.PositiveInfinity;
            foreach (Collider c in i.GetComponentsInChildren<Collider>())
            {
                Interactable owner = c.GetComponent<Interactable>();
                if (!c.enabled || (owner != null && owner != i)) continue;
                Vector3 min, max;
                c.Bounds(out min, out max);
                Vector3 q = new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));
                best = Math.Min(best, Vector3.Distance(p, q));
            }
            return best;
        }

        /// <summary>Hovers the nearest enabled Interactable in reach that this hand does not hold.</summary>
        public void UpdateHovering()
        {
            Interactable nearest = null;
            float best = hoverSphereRadius;
            Vector3 p = transform.position;
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                Interactable i = go.GetComponent<Interactable>();
                if (i == null || !i.enabled || ObjectIsAttached(go)) continue;
                float d = Distance(p, i);
                if (d <= best) { best = d; nearest = i; }
            }
            if (nearest == m_hovering) return;
            if (m_hovering != null) m_hovering.gameObject.SendMessage("OnHandHoverEnd", this, SendMessageOptions.DontRequireReceiver);
            m_hovering = nearest;
            if (nearest != null) nearest.gameObject.SendMessage("OnHandHoverBegin", this, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>
        /// Empty in this stub. SteamVR's Hand pairs this with HoverLock; here hovering is never
        /// locked, so there is nothing to undo.
        /// </summary>
        public void HoverUnlock(Interactable interactable) { }

        public bool ObjectIsAttached(GameObject go)
        {
            foreach (AttachedObject a in attachedObjects)
                if (a.attachedObject == go) return true;
            return false;
        }

        public void CleanUpAttachedObjectStack() { attachedObjects.RemoveAll(a => a.attachedObject == null); }

        public virtual void AttachObject(GameObject objectToAttach, GrabTypes grabbedWithType, AttachmentFlags flags = defaultAttachmentFlags, Transform attachmentOffset = null)
        {
            AttachedObject a = new AttachedObject();
            a.attachmentFlags = flags;
            CleanUpAttachedObjectStack();
            if (ObjectIsAttached(objectToAttach)) DetachObject(objectToAttach);
            if (a.HasAttachFlag(AttachmentFlags.DetachFromOtherHand) && otherHand != null) otherHand.DetachObject(objectToAttach);
            if (a.HasAttachFlag(AttachmentFlags.DetachOthers))
                while (attachedObjects.Count > 0) DetachObject(attachedObjects[0].attachedObject);
            a.attachedObject = objectToAttach;
            a.interactable = objectToAttach.GetComponent<Interactable>();
            a.handAttachmentPointTransform = transform;
            a.originalParent = objectToAttach.transform.parent != null ? objectToAttach.transform.parent.gameObject : null;
            a.attachedRigidbody = objectToAttach.GetComponent<Rigidbody>();
            if (a.attachedRigidbody != null)
            {
                a.attachedRigidbodyWasKinematic = a.attachedRigidbody.isKinematic;
                a.attachedRigidbodyUsedGravity = a.attachedRigidbody.useGravity;
            }
            a.grabbedWithType = grabbedWithType;
            a.isParentedToHand = a.HasAttachFlag(AttachmentFlags.ParentToHand);
            if (a.isParentedToHand) objectToAttach.transform.parent = transform;
            // The attachmentOffset argument is never used: a snapped object's origin goes to the
            // hand's own position and rotation. SteamVR's Hand lines up the given offset transform
            // with its attachment point.
            if (a.HasAttachFlag(AttachmentFlags.SnapOnAttach)) objectToAttach.transform.SetPositionAndRotation(transform.position, transform.rotation);
            a.initialPositionalOffset = transform.InverseTransformPoint(objectToAttach.transform.position);
            a.initialRotationalOffset = Quaternion.Inverse(transform.rotation) * objectToAttach.transform.rotation;
            if (a.HasAttachFlag(AttachmentFlags.TurnOnKinematic) && a.attachedRigidbody != null) a.attachedRigidbody.isKinematic = true;
            if (a.HasAttachFlag(AttachmentFlags.TurnOffGravity) && a.attachedRigidbody != null) a.attachedRigidbody.useGravity = false;
            attachedObjects.Add(a);
            UpdateHovering();
            objectToAttach.SendMessage("OnAttachedToHand", this, SendMessageOptions.DontRequireReceiver);
        }

        public void DetachObject(GameObject objectToDetach, bool restoreOriginalParent = true)
        {
            int index = attachedObjects.FindIndex(a => a.attachedObject == objectToDetach);
            if (index < 0) return;
            AttachedObject detached = attachedObjects[index];
            attachedObjects.RemoveAt(index);
            if (objectToDetach == null) return;
            // What a script has put elsewhere meanwhile stays there.
            if (detached.isParentedToHand && objectToDetach.transform.parent == transform)
            {
                Transform parent = restoreOriginalParent && detached.originalParent != null ? detached.originalParent.transform : null;
                objectToDetach.transform.parent = parent;
            }
            if (detached.attachedRigidbody != null)
            {
                detached.attachedRigidbody.isKinematic = detached.attachedRigidbodyWasKinematic;
                detached.attachedRigidbody.useGravity = detached.attachedRigidbodyUsedGravity;
            }
            objectToDetach.SendMessage("OnDetachedFromHand", this, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>
        /// These five do nothing in this stub. SteamVR's Hand hides its rendered models, sets the
        /// hand animation and pulses the controller.
        /// </summary>
        public void Hide() { }
        public void HideSkeleton(bool permanent = false) { }
        public void HideController(bool permanent = false) { }
        public void SetAnimationState(int stateValue) { }
        public void TriggerHapticPulse(ushort microSecondsDuration) { }
        public void HandDebugLog(string msg) { if (spewDebugText) Debug.Log("<b>[SteamVR Interaction]</b> Hand (" + name + "): " + msg); }
    }
}
