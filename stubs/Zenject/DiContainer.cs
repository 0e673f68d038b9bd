// Replacement for Zenject's DiContainer and [Inject]: instances bound by their contract type, and the
// [Inject] fields, properties and methods of the queued objects filled from those bindings. An object that
// is handed out while still waiting for its own injection is injected first, as Zenject does.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Zenject
{
    /// <summary>
    /// The attribute takes no arguments here, unlike Zenject's, which also offers options such as
    /// Optional and Id.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Method)]
    public class InjectAttribute : Attribute
    {
    }

    public class DiContainer
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private readonly Dictionary<Type, object> bindings = new Dictionary<Type, object>();
        private readonly List<object> queue = new List<object>();
        private readonly HashSet<object> queued = new HashSet<object>(ReferenceEqualityComparer.Instance);

        /// <summary>
        /// The constructor is internal here, so only SceneContext creates containers, whereas
        /// Zenject's DiContainer can be constructed directly.
        /// </summary>
        internal DiContainer()
        {
        }

        public void BindInstance<TContract>(TContract instance)
        {
            // A second binding for the same contract throws here, whereas Zenject accepts several
            // bindings for one contract.
            if (bindings.ContainsKey(typeof(TContract)))
            {
                throw new InvalidOperationException("Zenject: " + typeof(TContract).Name + " is already bound");
            }
            bindings.Add(typeof(TContract), instance);
            QueueForInject(instance);
        }

        internal void QueueForInject(object target)
        {
            if (target != null && queued.Add(target)) queue.Add(target);
        }

        internal void InjectQueued()
        {
            while (queue.Count > 0)
            {
                Inject(queue[0]);
            }
        }

        private void Inject(object target)
        {
            queue.RemoveAt(queue.FindIndex(o => ReferenceEquals(o, target)));
            queued.Remove(target);
            var chain = new List<Type>();
            for (Type t = target.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            foreach (Type t in chain)
            {
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (f.IsDefined(typeof(InjectAttribute), true)) f.SetValue(target, Resolve(f.FieldType, t, f.Name));
                }
                foreach (PropertyInfo p in t.GetProperties(Declared))
                {
                    if (p.IsDefined(typeof(InjectAttribute), true)) p.SetValue(target, Resolve(p.PropertyType, t, p.Name));
                }
            }
            foreach (Type t in chain)
            {
                foreach (MethodInfo m in t.GetMethods(Declared))
                {
                    if (!m.IsDefined(typeof(InjectAttribute), true)) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    var args = new object[ps.Length];
                    for (int i = 0; i < ps.Length; i++)
                    {
                        args[i] = Resolve(ps[i].ParameterType, t, m.Name);
                    }
                    try
                    {
                        m.Invoke(target, args);
                    }
                    catch (TargetInvocationException e)
                    {
                        ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                    }
                }
            }
        }

        private object Resolve(Type contract, Type owner, string member)
        {
            object value;
            if (!bindings.TryGetValue(contract, out value))
            {
                throw new InvalidOperationException("Zenject: unable to resolve " + contract.Name + " for " + owner.Name + "." + member);
            }
            if (value != null && queued.Contains(value)) Inject(value);
            return value;
        }
    }
}
