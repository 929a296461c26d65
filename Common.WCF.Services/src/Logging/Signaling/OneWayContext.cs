/*
 * Carries an is-one-way flag for a request. InsertIntoMessage stores a new instance in a message's
 * properties, GetAndRemoveFromRequest takes it back out, and Current reads one attached to the
 * running operation context. Whenever no instance is found, a shared default with IsOneWay false
 * is returned.
 */
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Common.WCF.Services.Logging.Signaling
{
    internal class OneWayContext : IExtension<OperationContext>
    {
        private const string ContextKeyName = "OneWayContext";

        private static readonly OneWayContext DefaultInstance = new OneWayContext(false);

        public bool IsOneWay { get; private set; }

        public static OneWayContext Current
        {
            get
            {
                var current = OperationContext.Current;
                if (current != null)
                {
                    var extension = current.Extensions.Find<OneWayContext>();
                    // Only an instance added to the context's extensions is seen here; a value
                    // still sitting in the message properties is not.
                    return extension ?? DefaultInstance;

                }
                return DefaultInstance;
            }
        }

        internal OneWayContext(bool isOneWay)
        {
            IsOneWay = isOneWay;
        }

        public static void InsertIntoMessage(Message message, bool isOneWay)
        {
            message.Properties[ContextKeyName] = new OneWayContext(isOneWay);
        }

        public static OneWayContext GetAndRemoveFromRequest(Message request)
        {
            object requestContext;
            if (request.Properties.TryGetValue(ContextKeyName, out requestContext))
            {
                // Removing the property means a second call on the same message returns the
                // default.
                request.Properties.Remove(ContextKeyName);
                return (OneWayContext)requestContext;
            }
            return DefaultInstance;
        }        

        void IExtension<OperationContext>.Attach(OperationContext owner)
        {
        }

        void IExtension<OperationContext>.Detach(OperationContext owner)
        {
        }
    }
}
