// Stand-in for the MvvmCross Messenger plugin (not served here), written from the project's callers:
// a message base, and a hub that delivers published messages to subscribers held by weak reference
// (the returned token keeps the handler alive; disposing it unsubscribes).
using System;
using System.Collections.Generic;
using System.Linq;

namespace MvvmCross.Plugin.Messenger
{
    public abstract class MvxMessage
    {
        protected MvxMessage(object sender)
        {
            Sender = sender ?? throw new ArgumentNullException(nameof(sender));
        }

        public object Sender { get; }
    }

    public enum MvxReference
    {
        Weak,
        Strong
    }

    public sealed class MvxSubscriptionToken : IDisposable
    {
        private readonly Action disposeMe;
        private readonly object[] dependentObjects;

        public MvxSubscriptionToken(Guid id, Action disposeMe, params object[] dependentObjects)
        {
            Id = id;
            this.disposeMe = disposeMe;
            this.dependentObjects = dependentObjects;
        }

        public Guid Id { get; }

        public void Dispose() => disposeMe();
    }

    public interface IMvxMessenger
    {
        MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage;
        void Unsubscribe<TMessage>(MvxSubscriptionToken subscriptionToken) where TMessage : MvxMessage;
        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
    }

    public class MvxMessengerHub : IMvxMessenger
    {
        private sealed class Subscription
        {
            public Guid Id;
            public Type MessageType;
            public WeakReference<Delegate> Weak;
            public Delegate Strong;
            public string Tag;

            public Delegate Action => Strong ?? (Weak.TryGetTarget(out var d) ? d : null);
        }

        private readonly object gate = new object();
        private readonly List<Subscription> subscriptions = new List<Subscription>();

        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage
        {
            if (deliveryAction == null) throw new ArgumentNullException(nameof(deliveryAction));
            var subscription = new Subscription
            {
                Id = Guid.NewGuid(),
                MessageType = typeof(TMessage),
                Tag = tag,
                Strong = reference == MvxReference.Strong ? deliveryAction : null,
                Weak = reference == MvxReference.Weak ? new WeakReference<Delegate>(deliveryAction) : null
            };
            lock (gate) subscriptions.Add(subscription);
            return new MvxSubscriptionToken(subscription.Id, () => Remove(subscription.Id), deliveryAction);
        }

        public void Unsubscribe<TMessage>(MvxSubscriptionToken subscriptionToken) where TMessage : MvxMessage
        {
            if (subscriptionToken != null) Remove(subscriptionToken.Id);
        }

        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
        {
            if (message == null) throw new ArgumentNullException(nameof(message));
            List<Delegate> targets;
            lock (gate)
            {
                subscriptions.RemoveAll(s => s.Action == null);
                targets = subscriptions.Where(s => s.MessageType.IsAssignableFrom(message.GetType()))
                                       .Select(s => s.Action).Where(a => a != null).ToList();
            }
            foreach (var target in targets)
            {
                // DynamicInvoke wraps a handler's exception in TargetInvocationException, and the
                // exception stops delivery to the remaining targets. MvvmCross calls the typed
                // action, so the exception is not wrapped there.
                target.DynamicInvoke(message);
            }
        }

        private void Remove(Guid id)
        {
            lock (gate) subscriptions.RemoveAll(s => s.Id == id);
        }
    }
}
