// Stand-in for Ninject (dependency injection kernel): only the members obdavio.webapi.client calls.
// Own code: bindings from service type to implementation, constructor arguments by name, singleton scope.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Ninject.Modules;

namespace Ninject
{
    public interface IKernel
    {
        void Load(params Assembly[] assemblies);
        T Get<T>();
    }

    public class ActivationException : Exception
    {
        public ActivationException(string message) : base(message) { }
    }

    public class StandardKernel : IKernel
    {
        private readonly Dictionary<Type, Binding> _bindings = new Dictionary<Type, Binding>();

        /// <summary>Creates and loads every concrete NinjectModule found in the assemblies.</summary>
        public void Load(params Assembly[] assemblies)
        {
            foreach (var type in assemblies.SelectMany(a => a.GetTypes()))
            {
                if (!type.IsAbstract && typeof(NinjectModule).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null)
                {
                    var module = (NinjectModule)Activator.CreateInstance(type);
                    module.Kernel = this;
                    module.Load();
                }
            }
        }

        internal void AddBinding(Binding binding)
        {
            // A second Bind for the same service replaces the first in this stub; Ninject keeps
            // both, and Get then throws ActivationException for the ambiguity.
            _bindings[binding.Service] = binding;
        }

        public T Get<T>()
        {
            return (T)Resolve(typeof(T));
        }

        private object Resolve(Type service)
        {
            Binding binding;
            // An unbound concrete class throws here, unlike Ninject, which binds such a class to
            // itself implicitly.
            if (!_bindings.TryGetValue(service, out binding) || binding.Implementation == null)
                throw new ActivationException("No binding available for " + service.FullName);
            lock (binding)
            {
                if (binding.Singleton && binding.Instance != null)
                    return binding.Instance;
                var instance = Activate(binding);
                if (binding.Singleton)
                    binding.Instance = instance;
                return instance;
            }
        }

        private object Activate(Binding binding)
        {
            foreach (var ctor in binding.Implementation.GetConstructors().OrderByDescending(c => c.GetParameters().Length))
            {
                var parameters = ctor.GetParameters();
                if (!parameters.All(p => binding.Arguments.ContainsKey(p.Name) || _bindings.ContainsKey(p.ParameterType)))
                    continue;
                var values = parameters.Select(p => binding.Arguments.ContainsKey(p.Name) ? binding.Arguments[p.Name] : Resolve(p.ParameterType)).ToArray();
                return ctor.Invoke(values);
            }
            throw new ActivationException("No constructor of " + binding.Implementation.FullName + " can be satisfied");
        }
    }

    internal class Binding
    {
        public Type Service;
        public Type Implementation;
        public bool Singleton;
        public object Instance;
        public readonly Dictionary<string, object> Arguments = new Dictionary<string, object>();
    }

    /// <summary>Fluent syntax returned by NinjectModule.Bind.</summary>
    public class BindingSyntax<T>
    {
        private readonly Binding _binding;

        internal BindingSyntax(Binding binding)
        {
            _binding = binding;
        }

        public BindingSyntax<T> To<TImplementation>() where TImplementation : T
        {
            _binding.Implementation = typeof(TImplementation);
            return this;
        }

        public BindingSyntax<T> ToSelf()
        {
            _binding.Implementation = typeof(T);
            return this;
        }

        public BindingSyntax<T> WithConstructorArgument(string name, object value)
        {
            _binding.Arguments[name] = value;
            return this;
        }

        public BindingSyntax<T> InSingletonScope()
        {
            _binding.Singleton = true;
            return this;
        }
    }
}

namespace Ninject.Modules
{
    public abstract class NinjectModule
    {
        public IKernel Kernel { get; internal set; }

        public abstract void Load();

        public BindingSyntax<T> Bind<T>()
        {
            var binding = new Binding { Service = typeof(T) };
            ((StandardKernel)Kernel).AddBinding(binding);
            return new BindingSyntax<T>(binding);
        }
    }
}
