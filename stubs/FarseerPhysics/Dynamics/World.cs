// Stand-in for the Farseer Physics 3.3 library: a small rigid-body engine written for this game
// from what its code calls; not the library's source.

using System.Collections.Generic;
using FarseerPhysics.Dynamics.Contacts;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics
{
    /// <summary>
    /// Holds the bodies and advances them: each Step finds touching pairs, runs their handlers,
    /// then solves velocities and positions.
    /// </summary>
    public class World
    {
        #region Fields

        /// <summary>
        /// Bounding boxes are widened by this much; a contact whose widened boxes stop overlapping
        /// (after a teleport, say) ends without separation handlers.
        /// </summary>
        private const float AabbMargin = 0.1f;

        internal readonly List<Body> BodyList = new List<Body>();

        // Every attached fixture, kept sorted by the left edge of its bounding box.
        internal readonly List<Fixture> FixtureList = new List<Fixture>();

        private readonly Vector2 _gravity;
        private readonly List<Contact> _contacts = new List<Contact>();
        private readonly Dictionary<long, Contact> _contactMap = new Dictionary<long, Contact>();
        private readonly ContactSolver _solver = new ContactSolver();

        #endregion

        /// <summary>
        /// Creates an empty world with the given gravity (world units per second squared).
        /// </summary>
        public World(Vector2 gravity)
        {
            _gravity = gravity;
        }

        #region Public methods

        /// <summary>
        /// Advances the world by dt seconds. Handlers run at the start, at the places the game
        /// has just set; forces are cleared at the end.
        /// </summary>
        public void Step(float dt)
        {
            if (dt <= 0f)
            {
                return;
            }
            FindNewContacts();
            UpdateContacts(dt);
            _solver.Solve(BodyList, _contacts, _gravity, dt);
            ClearForces();
        }

        /// <summary>
        /// Removes every body, fixture and contact.
        /// </summary>
        public void Clear()
        {
            BodyList.Clear();
            FixtureList.Clear();
            _contacts.Clear();
            _contactMap.Clear();
        }

        /// <summary>
        /// Takes the body and its fixtures out of the world; their contacts end without
        /// separation handlers.
        /// </summary>
        public void RemoveBody(Body body)
        {
            foreach (Fixture f in body.FixtureList.ToArray())
            {
                f.Dispose();
            }
            BodyList.Remove(body);
        }

        /// <summary>
        /// Drops the forces gathered for the next step on every body.
        /// </summary>
        public void ClearForces()
        {
            foreach (Body b in BodyList)
            {
                b.Force = Vector2.Zero;
                b.Torque = 0f;
            }
        }

        #endregion

        #region Contacts

        /// <summary>
        /// True when the fixtures may touch: different bodies, at least one dynamic, and each
        /// one's category in the other's mask.
        /// </summary>
        internal static bool ShouldCollide(Fixture a, Fixture b)
        {
            return a.Body != b.Body
                && (a.Body.BodyType == BodyType.Dynamic || b.Body.BodyType == BodyType.Dynamic)
                && (a.CollisionCategories & b.CollidesWith) != 0
                && (b.CollisionCategories & a.CollidesWith) != 0;
        }

        /// <summary>
        /// Sweeps the fixtures along x and makes a contact for every new pair whose widened
        /// bounding boxes overlap.
        /// </summary>
        private void FindNewContacts()
        {
            List<Fixture> list = FixtureList;
            foreach (Fixture f in list)
            {
                f.UpdateAabb(AabbMargin);
            }
            // Insertion sort: the order changes little from one step to the next.
            for (int i = 1; i < list.Count; i++)
            {
                Fixture f = list[i];
                int j = i - 1;
                while (j >= 0 && list[j].MinX > f.MinX)
                {
                    list[j + 1] = list[j];
                    j--;
                }
                list[j + 1] = f;
            }
            for (int i = 0; i < list.Count; i++)
            {
                Fixture a = list[i];
                for (int j = i + 1; j < list.Count && list[j].MinX <= a.MaxX; j++)
                {
                    Fixture b = list[j];
                    if (b.MinY > a.MaxY || b.MaxY < a.MinY || !ShouldCollide(a, b))
                    {
                        continue;
                    }
                    long key = Contact.KeyOf(a, b);
                    if (!_contactMap.ContainsKey(key))
                    {
                        Contact c = new Contact(a, b);
                        _contactMap.Add(key, c);
                        _contacts.Add(c);
                    }
                }
            }
        }

        /// <summary>
        /// Ends contacts that can no longer touch and updates the others whose bodies are moving.
        /// Handlers may change bodies and fixtures, so each contact is checked as it comes.
        /// </summary>
        private void UpdateContacts(float dt)
        {
            bool anyDestroyed = false;
            foreach (Contact c in _contacts.ToArray())
            {
                Fixture a = c.FixtureA;
                Fixture b = c.FixtureB;
                if (!a.IsDisposed && !b.IsDisposed && ShouldCollide(a, b))
                {
                    a.UpdateAabb(AabbMargin);
                    b.UpdateAabb(AabbMargin);
                    if (a.MinX <= b.MaxX && b.MinX <= a.MaxX && a.MinY <= b.MaxY && b.MinY <= a.MaxY)
                    {
                        if (a.Body.IsActive || b.Body.IsActive)
                        {
                            c.Update(dt);
                        }
                        continue;
                    }
                }
                c.Destroyed = true;
                _contactMap.Remove(Contact.KeyOf(a, b));
                anyDestroyed = true;
            }
            if (anyDestroyed)
            {
                _contacts.RemoveAll(c => c.Destroyed);
            }
        }

        #endregion
    }
}
