/*
 * Shared base for game objects. It holds position, size, hP and damage values, Farseer body and
 * fixture references, and a texture. The nested StateConteinor is a single bag that subclasses
 * fill in SaveState and read back when they reset. Update and Draw are empty virtual hooks.
 */
using System;
using System.Collections.Generic;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using FarseerPhysics.Common;
using FarseerPhysics.Collision.Shapes;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.Common.Decomposition;


namespace BallSpill
{
    public class GameObject
    {
        public Vector2 startPos = Vector2.Zero;
        //Scale 128px = 1meter
        public const int SCALE = 128;
        public Vector2 objectGravity = Vector2.Zero;

        public float rotation;

        public int hP = 100;
        public int startHp = 100;
        public int damage;

        public Vector2 objectSize;
        public Vector2 position;
        
        public float density;

        public Body body;

        private Fixture _fixture;
        /// <summary>
        /// EnemyObject reaches its body through Fixture.Body, not through the body field, so this
        /// must be set before calling Sleep, WakeUp or the state methods.
        /// </summary>
        public Fixture Fixture
        {
            get
            {
                return _fixture;
            }
            set
            {
                _fixture = value;
            }
        }
        private Texture2D _texture;
        public Texture2D Texture
        {
            get
            {
                return _texture;
            }
            set
            {
                _texture = value;
            }
        }

        /// <summary>
        /// Shared by all subclasses, and each one uses only its own fields. hP starts at 1 here,
        /// not at the 100 used by GameObject.
        /// </summary>
        public class StateConteinor
        {
            //PlatformObject and MovingObject
            public BodyType BodyType;

            //EnemyObject
            public double timer;
            public List<Object> l_saved { get; set; }

            //MovingObject
            public float rot;
            public Vector2 pos = Vector2.Zero;
            public Vector2 direction = Vector2.Zero;

            //mvingSaw
            public bool startet;
            public int hP = 1;
        }
        /// <summary>
        /// One container per object, overwritten by each SaveState.
        /// </summary>
        public StateConteinor sC = new StateConteinor();
        
        public virtual void Update()
        {

        }
        public virtual void Update(double time)
        {
        }
        public virtual void Draw(SpriteBatch spriteBatch, Vector2 offset)
        {
        }
    }
}
