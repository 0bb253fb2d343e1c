// Stand-in for the unserved package Microsoft.Xaml.Behaviors.Wpf: only the members this project uses.
using System;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media.Animation;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/xaml/behaviors", "Microsoft.Xaml.Behaviors")]
[assembly: XmlnsPrefix("http://schemas.microsoft.com/xaml/behaviors", "b")]

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>Logic attached to one element (its AssociatedObject) through Interaction.Behaviors.</summary>
    public abstract class Behavior : Animatable
    {
        private readonly Type associatedType;
        private DependencyObject associatedObject;

        internal Behavior(Type associatedType)
        {
            this.associatedType = associatedType;
        }

        protected DependencyObject AssociatedObjectInternal => associatedObject;

        public void Attach(DependencyObject dependencyObject)
        {
            if (dependencyObject == associatedObject)
                return;
            if (associatedObject != null)
                throw new InvalidOperationException("An instance of a behavior cannot be attached to more than one object at a time.");
            if (dependencyObject != null && !associatedType.IsInstanceOfType(dependencyObject))
                throw new InvalidOperationException($"The behavior cannot be attached to a {dependencyObject.GetType().Name}; it needs a {associatedType.Name}.");
            WritePreamble();
            associatedObject = dependencyObject;
            WritePostscript();
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            WritePreamble();
            associatedObject = null;
            WritePostscript();
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        protected override Freezable CreateInstanceCore() => (Freezable)Activator.CreateInstance(GetType());
    }

    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected Behavior()
            : base(typeof(T))
        {
        }

        protected T AssociatedObject => (T)AssociatedObjectInternal;
    }

    /// <summary>The behaviors of one element; adding one attaches it to the element.</summary>
    public sealed class BehaviorCollection : FreezableCollection<Behavior>
    {
        private DependencyObject associatedObject;

        internal BehaviorCollection()
        {
            ((System.Collections.Specialized.INotifyCollectionChanged)this).CollectionChanged += OnCollectionChanged;
        }

        /// <summary>
        /// Unlike the library, which throws when the collection is already attached to a different
        /// element, this stub silently re-targets it.
        /// </summary>
        internal void Attach(DependencyObject dependencyObject)
        {
            associatedObject = dependencyObject;
            foreach (var behavior in this)
                behavior.Attach(dependencyObject);
        }

        private void OnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (associatedObject == null)
                return;
            // Clear raises a Reset with no OldItems, so cleared behaviors stay attached here; the
            // library detaches them on Reset.
            if (e.OldItems != null)
                foreach (Behavior behavior in e.OldItems)
                    behavior.Detach();
            if (e.NewItems != null)
                foreach (Behavior behavior in e.NewItems)
                    behavior.Attach(associatedObject);
        }

        protected override Freezable CreateInstanceCore() => new BehaviorCollection();
    }

    /// <summary>The attached Behaviors collection of an element.</summary>
    public static class Interaction
    {
        private static readonly DependencyProperty BehaviorsProperty = DependencyProperty.RegisterAttached(
            "ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction), new FrameworkPropertyMetadata(null));

        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            var behaviors = (BehaviorCollection)obj.GetValue(BehaviorsProperty);
            if (behaviors == null)
            {
                behaviors = new BehaviorCollection();
                obj.SetValue(BehaviorsProperty, behaviors);
                behaviors.Attach(obj);
            }
            return behaviors;
        }
    }
}
