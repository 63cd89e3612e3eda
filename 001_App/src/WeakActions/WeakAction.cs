/*
 * Holds a parameterless callback without keeping its target object alive. A static delegate is
 * kept as it is. For an instance method only its MethodInfo and weak references to the target and
 * an owner are kept, and Execute invokes it through reflection while both are still reachable. The
 * protected accessors let TypedWeakAction reuse these fields, and Reset clears them all so Execute
 * does nothing afterwards.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace WeakActions
{
    public class WeakAction
    {
        private System.Action staticAction;
        private MethodInfo targetMethod;
        private WeakReference targetReference;
        /// <summary>
        /// Controls IsAlive and Target, and it may differ from the delegate's own target.
        /// </summary>
        private WeakReference ownerReference;
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected MethodInfo GetTargetMethod() { return targetMethod; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void SetTargetMethod(MethodInfo method) { targetMethod = method; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual string GetMethodName() { if (staticAction != null) return staticAction.Method.Name; else return GetTargetMethod().Name; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected WeakReference GetTargetReference() { return targetReference; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void SetTargetReference(WeakReference reference) { targetReference = reference; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected WeakReference GetOwnerReference() { return ownerReference; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void SetOwnerReference(WeakReference reference) { ownerReference = reference; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool IsStatic() { return staticAction != null; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected WeakAction() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public WeakAction(object owner, System.Action action)
        {
            // A static method has no target to collect, so the delegate is held strongly, and the
            // optional owner only affects IsAlive.
            if (action.Method.IsStatic)
            {
                staticAction = action;
                if (owner != null)
                    SetOwnerReference(new WeakReference(owner));
                return;
            }

            SetTargetMethod(action.Method);
            SetTargetReference(new WeakReference(action.Target));
            SetOwnerReference(new WeakReference(owner));
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool IsAlive() { if (staticAction == null && GetOwnerReference() == null) return false; if (staticAction != null) return GetOwnerReference() == null || GetOwnerReference().IsAlive; return GetOwnerReference().IsAlive; }
        /// <summary>
        /// Returns the owner object, not the delegate's target, or null once the owner is collected
        /// or reset.
        /// </summary>
        public object Target { [MethodImpl(MethodImplOptions.NoInlining)] get { if (GetOwnerReference() == null) return null; return GetOwnerReference().Target; } }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected object GetTargetObject() { if (GetTargetReference() == null) return null; return GetTargetReference().Target; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Execute()
        {
            if (staticAction != null)
            {
                staticAction();
                return;
            }

            // The target is read into a local once, so it cannot be collected between the null
            // check and Invoke.
            object target = GetTargetObject();
            if (IsAlive() && GetTargetMethod() != null && GetTargetReference() != null
                && target != null)
            {
                GetTargetMethod().Invoke(target, null);
                return;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
            SetOwnerReference(null);
            SetTargetReference(null);
            SetTargetMethod(null);
            staticAction = null;
        }
    }
}
