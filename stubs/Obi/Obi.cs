// Stand-in for the Obi fluid plug-in (Obi), written for this project's scripts: not Obi's code.
// Plain fluid: an active emitter lets out particles at its rate, up to its capacity; each live
// particle lies on the Obi collider straight below the emitter, and the solver reports those
// contacts every frame through OnCollision.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Obi
{
    public class ObiList<T>
    {
        public T[] Data = new T[0];
        public int Count;
    }

    public static class Oni
    {
        public struct Contact
        {
            public float distance;
            public int other;
            public int particle;
        }
    }

    public class ObiColliderBase : MonoBehaviour
    {
        /// <summary>Collider handles, as contacts name them, to the colliders.</summary>
        public static Dictionary<int, Component> idToCollider = new Dictionary<int, Component>();

        void OnEnable()
        {
            Collider c = GetComponent<Collider>();
            if (c != null) idToCollider[c.GetInstanceID()] = c;
        }

        void OnDisable()
        {
            Collider c = GetComponent<Collider>();
            if (c != null) idToCollider.Remove(c.GetInstanceID());
        }
    }

    public class ObiCollider : ObiColliderBase { }

    public class ObiRigidbody : MonoBehaviour { }

    public class ObiActor : MonoBehaviour { }

    public class ObiEmitter : ObiActor
    {
        /// <summary>Particles let out per second.</summary>
        public float emissionRate = 50f;
        /// <summary>The emitter's capacity: how many particles it owns.</summary>
        public int NumParticles = 100;
        internal float m_alive;

        public void KillAll() { m_alive = 0; }

        /// <summary>Kills one live particle (its index in the emitter); false if none lives there.</summary>
        public bool KillParticle(int index)
        {
            if (index < 0 || index >= (int)m_alive) return false;
            m_alive--;
            return true;
        }
    }

    public class ObiSolver : MonoBehaviour, ISimulated
    {
        public class ObiCollisionEventArgs : EventArgs
        {
            public ObiList<Oni.Contact> contacts = new ObiList<Oni.Contact>();
        }

        public class ParticleInActor
        {
            public int indexInActor;
        }

        public event EventHandler<ObiCollisionEventArgs> OnCollision;
        public ParticleInActor[] particleToActor = new ParticleInActor[0];

        void ISimulated.Simulate(float deltaTime)
        {
            ObiEmitter emitter = GetComponent<ObiEmitter>();
            if (emitter == null) return;
            if (particleToActor.Length != emitter.NumParticles)
            {
                particleToActor = new ParticleInActor[emitter.NumParticles];
                for (int i = 0; i < particleToActor.Length; i++) particleToActor[i] = new ParticleInActor { indexInActor = i };
            }
            if (!emitter.enabled) return;
            emitter.m_alive = Math.Min(emitter.NumParticles, emitter.m_alive + emitter.emissionRate * deltaTime);
            List<Collider> targets = new List<Collider>();
            foreach (Component c in ObiColliderBase.idToCollider.Values) targets.Add((Collider)c);
            Collider below = Physics.Below(transform.position, targets, gameObject);
            EventHandler<ObiCollisionEventArgs> handler = OnCollision;
            if (below == null || handler == null) return;
            ObiCollisionEventArgs args = new ObiCollisionEventArgs();
            int count = (int)emitter.m_alive;
            args.contacts.Data = new Oni.Contact[count];
            args.contacts.Count = count;
            for (int i = 0; i < count; i++)
                args.contacts.Data[i] = new Oni.Contact { distance = 0f, other = below.GetInstanceID(), particle = i };
            handler(this, args);
        }
    }

    public class ObiParticleRenderer : MonoBehaviour
    {
        public Color particleColor = Color.white;
    }

    public class ObiFluidRenderer : MonoBehaviour
    {
        public ObiParticleRenderer[] particleRenderers = new ObiParticleRenderer[0];
    }
}
