/*
 * Wraps an Action<T> so that holding it does not keep its target alive. Static methods are held
 * directly. Instance methods are held as a MethodInfo plus weak references to target and owner,
 * and are called through reflection only while both still exist.
 */
using System;
using System.Runtime.CompilerServices;
using WeakActions;

namespace TypedWeakActions
{
    /// <summary>
    /// Same weak-reference scheme as WeakAction for one-argument callbacks. It keeps its own static
    /// delegate, so GetMethodName, IsAlive and IsStatic are overridden to check it.
    /// </summary>
    public class TypedWeakAction<T> : WeakAction, Commands.ITargetedCommand
    {
        /// <summary>
        /// Set only for static methods, and when it is null the base class fields describe the
        /// callback.
        /// </summary>
        private Action<T> typedAction;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string GetMethodName()
        {
            if (typedAction != null)
                return typedAction.Method.Name;

            return GetTargetMethod().Name;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool IsAlive()
        {
            // A static callback with no owner stays alive until Invalidate, and otherwise liveness
            // follows the owner's weak reference.
            if (typedAction == null && GetOwnerReference() == null)
                return false;
            if (typedAction != null)
                return GetOwnerReference() == null || GetOwnerReference().IsAlive;

            return GetOwnerReference().IsAlive;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool IsStatic()
        {
            return typedAction != null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TypedWeakAction(object owner, Action<T> action)
        {
            // A static method has no target to lose, so the delegate itself is kept, and an owner,
            // if given, only controls IsAlive.
            if (action.Method.IsStatic)
            {
                typedAction = action;
                if (owner != null)
                    SetOwnerReference(new WeakReference(owner));

                return;
            }

            SetTargetMethod(action.Method);
            SetTargetReference(new WeakReference(action.Target));
            SetOwnerReference(new WeakReference(owner));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ExecuteWithDefault()
        {
            ExecuteWithParameter(default(T));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ExecuteWithParameter(T parameter)
        {
            if (typedAction != null)
            {
                typedAction(parameter);
                return;
            }

            object target = GetTargetObject();
            if (IsAlive() && GetTargetMethod() != null && GetTargetReference() != null
                && target != null)
            {
                // The parameter is boxed into a one-element array for MethodInfo.Invoke, and
                // exceptions from the callback arrive wrapped in TargetInvocationException.
                GetTargetMethod().Invoke(target, new object[1] { parameter });
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Execute(object parameter)
        {
            // Throws InvalidCastException for an argument of another type, and
            // NullReferenceException for null when T is a value type.
            T typedParameter = (T)parameter;
            ExecuteWithParameter(typedParameter);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Invalidate()
        {
            typedAction = null;
            Reset();
        }
    }
}
