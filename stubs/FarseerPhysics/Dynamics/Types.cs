// Stand-in for the Farseer Physics 3.3 library: a small rigid-body engine written for this game
// from what its code calls; not the library's source.

using System;
using FarseerPhysics.Dynamics.Contacts;

namespace FarseerPhysics.Dynamics
{
    /// <summary>
    /// How a body moves: not at all, only by its set velocity, or under forces and contacts.
    /// </summary>
    public enum BodyType
    {
        /// <summary>
        /// Never moves; has no velocity.
        /// </summary>
        Static,

        /// <summary>
        /// Moves only by its velocity; contacts and gravity do not act on it.
        /// </summary>
        Kinematic,

        /// <summary>
        /// Moves under gravity, forces, impulses and contacts.
        /// </summary>
        Dynamic,
    }

    /// <summary>
    /// Collision categories. Two fixtures collide only when each one's category is in the other's
    /// CollidesWith mask.
    /// </summary>
    [Flags]
    public enum Category
    {
        /// <summary>No category.</summary>
        None = 0,
        /// <summary>Every category.</summary>
        All = int.MaxValue,
        /// <summary>Category 1.</summary>
        Cat1 = 1 << 0,
        /// <summary>Category 2.</summary>
        Cat2 = 1 << 1,
        /// <summary>Category 3.</summary>
        Cat3 = 1 << 2,
        /// <summary>Category 4.</summary>
        Cat4 = 1 << 3,
        /// <summary>Category 5.</summary>
        Cat5 = 1 << 4,
        /// <summary>Category 6.</summary>
        Cat6 = 1 << 5,
        /// <summary>Category 7.</summary>
        Cat7 = 1 << 6,
        /// <summary>Category 8.</summary>
        Cat8 = 1 << 7,
        /// <summary>Category 9.</summary>
        Cat9 = 1 << 8,
        /// <summary>Category 10.</summary>
        Cat10 = 1 << 9,
        /// <summary>Category 11.</summary>
        Cat11 = 1 << 10,
        /// <summary>Category 12.</summary>
        Cat12 = 1 << 11,
        /// <summary>Category 13.</summary>
        Cat13 = 1 << 12,
        /// <summary>Category 14.</summary>
        Cat14 = 1 << 13,
        /// <summary>Category 15.</summary>
        Cat15 = 1 << 14,
        /// <summary>Category 16.</summary>
        Cat16 = 1 << 15,
        /// <summary>Category 17.</summary>
        Cat17 = 1 << 16,
        /// <summary>Category 18.</summary>
        Cat18 = 1 << 17,
        /// <summary>Category 19.</summary>
        Cat19 = 1 << 18,
        /// <summary>Category 20.</summary>
        Cat20 = 1 << 19,
        /// <summary>Category 21.</summary>
        Cat21 = 1 << 20,
        /// <summary>Category 22.</summary>
        Cat22 = 1 << 21,
        /// <summary>Category 23.</summary>
        Cat23 = 1 << 22,
        /// <summary>Category 24.</summary>
        Cat24 = 1 << 23,
        /// <summary>Category 25.</summary>
        Cat25 = 1 << 24,
        /// <summary>Category 26.</summary>
        Cat26 = 1 << 25,
        /// <summary>Category 27.</summary>
        Cat27 = 1 << 26,
        /// <summary>Category 28.</summary>
        Cat28 = 1 << 27,
        /// <summary>Category 29.</summary>
        Cat29 = 1 << 28,
        /// <summary>Category 30.</summary>
        Cat30 = 1 << 29,
        /// <summary>Category 31.</summary>
        Cat31 = 1 << 30,
    }

    /// <summary>
    /// Runs when two fixtures begin to touch, with the handler's own fixture first. The last
    /// handler's result decides whether the contact is solved; false also makes it fire again on
    /// the next step while the shapes still overlap.
    /// </summary>
    public delegate bool OnCollisionEventHandler(Fixture fixtureA, Fixture fixtureB, Contact contact);

    /// <summary>
    /// Runs when an enabled touching contact stops touching, with the handler's own fixture first.
    /// </summary>
    public delegate void OnSeparationEventHandler(Fixture fixtureA, Fixture fixtureB);
}
