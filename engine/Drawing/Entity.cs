/*
 * Scene-graph nodes. Each update of a node ticks its current action, taking the next from the
 * queue when it is idle. It then moves only direct children of a Scene by their velocity, and
 * updates its children over a copy. World transforms chain scale, rotation and translation up
 * through the parents, and EntityCollection keeps Parent in step with membership. A Scene draws
 * its tree in two passes: entities with DrawnLast come after all the others.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace DRANOVAN.XNA.Drawing
{
    /// <summary>
    /// A node of the scene graph: a transform relative to its parent, a queue of actions, and
    /// physics for the entities that sit directly in the scene.
    /// </summary>
    public class Entity
    {
        public Vector3 LocalPosition;
        public Quaternion LocalRotation = Quaternion.Identity;
        public Vector3 LocalScale = Vector3.One;
        public Vector3 WorldVelocity;
        public Vector3 WorldAcceleration;
        /// <summary>Drag against the velocity, growing with its square, as in water.</summary>
        public float Drag;
        public bool DoPhysics = true;

        public Entity Parent { get; internal set; }
        public EntityCollection Children { get; private set; }
        public Queue<State> ActionQueue { get; private set; }
        public State CurrentAction { get; private set; }

        public Entity()
        {
            Children = new EntityCollection(this);
            ActionQueue = new Queue<State>();
        }

        public Matrix LocalToWorld
        {
            get
            {
                // XNA row vectors: scale, then rotate, then translate, then apply the parent's
                // whole transform.
                Matrix local = Matrix.CreateScale(LocalScale) * Matrix.CreateFromQuaternion(LocalRotation) * Matrix.CreateTranslation(LocalPosition);
                return Parent == null ? local : local * Parent.LocalToWorld;
            }
        }

        public Vector3 WorldPosition { get { return LocalToWorld.Translation; } }

        Quaternion WorldRotation
        {
            // Composes the rotations alone, with no scale, from the root down.
            get { return Parent == null ? LocalRotation : Parent.WorldRotation * LocalRotation; }
        }

        /// <summary>WorldVelocity seen in the entity's own frame.</summary>
        public Vector3 LocalVelocity
        {
            // The inverse world rotation carries a world vector into the entity's own axes, and
            // the setter rotates it back. Scale plays no part.
            get { return Vector3.Transform(WorldVelocity, Quaternion.Inverse(WorldRotation)); }
            set { WorldVelocity = Vector3.Transform(value, WorldRotation); }
        }

        public void RemoveFromParent()
        {
            if (Parent != null) Parent.Children.Remove(this);
        }

        /// <summary>Makes the entity a child of this one, keeping its place in the world.</summary>
        public void AdoptChild(Entity child)
        {
            // Worked out before the removal, since the child's LocalToWorld depends on its old
            // parent.
            Matrix local = child.LocalToWorld * Matrix.Invert(LocalToWorld);
            child.RemoveFromParent();
            local.Decompose(out child.LocalScale, out child.LocalRotation, out child.LocalPosition);
            Children.Add(child);
        }

        /// <summary>Runs the action at once; the one it interrupts goes back to the head of the queue.</summary>
        public void InjectAction(State action)
        {
            // Queue has no push-front, so it is rebuilt. With A current and [B, C] queued,
            // injecting X leaves X current and [A, B, C] queued. A is already started, so it
            // resumes without a second OnStart.
            if (CurrentAction != null)
            {
                State[] rest = ActionQueue.ToArray();
                ActionQueue.Clear();
                ActionQueue.Enqueue(CurrentAction);
                foreach (State queued in rest) ActionQueue.Enqueue(queued);
            }
            CurrentAction = action;
        }

        public void ResetActions()
        {
            CurrentAction = null;
            ActionQueue.Clear();
        }

        protected virtual void OnActionComplete(State action) { }

        protected virtual void OnUpdate(GameTime gameTime)
        {
            // A dequeued action is ticked on the same update.
            if (CurrentAction == null && ActionQueue.Count > 0) CurrentAction = ActionQueue.Dequeue();
            State action = CurrentAction;
            if (action != null)
            {
                action.Tick(DRANOVANGame.Current, this, gameTime);
                if (action.Complete)
                {
                    // The tick may have reset the actions and queued others.
                    if (CurrentAction == action) CurrentAction = null;
                    // Called even when the tick replaced the current action.
                    OnActionComplete(action);
                }
            }
            // A child rides on its parent.
            if (DoPhysics && Parent is Scene)
            {
                // Drag takes off velocity times speed times Drag per second. At speed 10, Drag
                // 0.05 and 0.1 s, 10 × 10 × 0.05 × 0.1 = 0.5 comes off, leaving 9.5. The position
                // moves in the Scene's frame.
                float seconds = (float)gameTime.ElapsedGameTime.TotalSeconds;
                WorldVelocity += WorldAcceleration * seconds;
                WorldVelocity -= WorldVelocity * (WorldVelocity.Length() * Drag * seconds);
                LocalPosition += WorldVelocity * seconds;
            }
            // Over a copy: entities add and remove themselves while updating.
            foreach (Entity child in Children.ToArray()) child.OnUpdate(gameTime);
        }

        internal virtual bool DrawnLast { get { return false; } }

        internal virtual void Draw(PerspectiveCamera camera) { }

        /// <summary>
        /// Each pass walks the whole tree and draws only the nodes that match it. A drawn-last
        /// parent still lets its children draw in the first pass.
        /// </summary>
        internal void DrawTree(PerspectiveCamera camera, bool last)
        {
            if (DrawnLast == last) Draw(camera);
            foreach (Entity child in Children) child.DrawTree(camera, last);
        }
    }

    public class EntityCollection : Collection<Entity>
    {
        readonly Entity _owner;

        internal EntityCollection(Entity owner) { _owner = owner; }

        /// <summary>
        /// Parent is set after insertion, and nothing removes the item from an earlier parent, so
        /// AdoptChild detaches it first.
        /// </summary>
        protected override void InsertItem(int index, Entity item)
        {
            base.InsertItem(index, item);
            item.Parent = _owner;
        }

        protected override void RemoveItem(int index)
        {
            // Cleared before removal, while the index still points at the item.
            this[index].Parent = null;
            base.RemoveItem(index);
        }
    }

    /// <summary>
    /// An action of an entity: started once, then ticked every update until it is complete.
    /// </summary>
    public class State
    {
        bool _started;

        internal void Tick(DRANOVANGame game, Entity entity, GameTime gameTime)
        {
            // _started is never reset, so a State instance starts only once, even if it is reused.
            if (!_started)
            {
                _started = true;
                OnStart(entity);
            }
            OnTick(game, entity, gameTime);
        }

        protected virtual void OnStart(Entity entity) { }

        protected virtual void OnTick(DRANOVANGame game, Entity entity, GameTime gameTime) { }

        /// <summary>
        /// The base action completes after a single tick.
        /// </summary>
        public virtual bool Complete { get { return true; } }
    }

    public class ModelEntity : Entity
    {
        public Model Model;
        public bool Lighting = true;
        /// <summary>Drawn after the others, for see-through models.</summary>
        public bool AlphaSort;

        public ModelEntity(Model model) { Model = model; }

        public void EnableDefaultLighting()
        {
            Lighting = true;
            // The explicit BasicEffect type in foreach casts each effect, so any other effect type
            // throws.
            foreach (ModelMesh mesh in Model.Meshes)
                foreach (BasicEffect effect in mesh.Effects) effect.EnableDefaultLighting();
        }

        internal override bool DrawnLast { get { return AlphaSort; } }

        internal override void Draw(PerspectiveCamera camera)
        {
            foreach (ModelMesh mesh in Model.Meshes)
            {
                foreach (BasicEffect effect in mesh.Effects)
                {
                    effect.World = LocalToWorld;
                    effect.View = camera.View;
                    effect.Projection = camera.Projection;
                    // Set on every draw, so changing Lighting takes effect on the next frame.
                    effect.LightingEnabled = Lighting;
                }
                mesh.Draw();
            }
        }
    }

    public class Scene : Entity
    {
        public PerspectiveCamera ActiveCamera;

        public void Update(GameTime gameTime) { OnUpdate(gameTime); }

        public void Draw()
        {
            // Draws opaque entities first and AlphaSort ones over them. The Scene node itself
            // draws nothing.
            DrawTree(ActiveCamera, false);
            DrawTree(ActiveCamera, true);
        }
    }

    public class PerspectiveCamera : Entity
    {
        public virtual Matrix View { get { return Matrix.Invert(LocalToWorld); } }

        public Matrix Projection
        {
            get
            {
                // 45° field of view, aspect ratio from the current viewport, near plane 0.1, far
                // plane 1000.
                return Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4,
                    DRANOVANGame.Current.GraphicsDevice.Viewport.AspectRatio, 0.1f, 1000);
            }
        }
    }

    /// <summary>A camera that looks at the origin from wherever it is.</summary>
    public class LookAtCamera : PerspectiveCamera
    {
        /// <summary>
        /// Ignores the camera's rotation and uses world up as its up vector.
        /// </summary>
        public override Matrix View { get { return Matrix.CreateLookAt(WorldPosition, Vector3.Zero, Vector3.Up); } }
    }
}
