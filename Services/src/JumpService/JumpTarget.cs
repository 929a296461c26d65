/*
 * A jump destination made of an identifiable target and its type. Its display name is computed
 * once at construction, and Jump hands the object to the registered IJumpService.
 */
using Zalvetor.Common.Services.Infrastructure;

namespace Services.JumpService
{
    public class JumpTarget
    {
        public JumpTargetType TargetType { get; private set; }
        public IIdentifiable Target { get; private set; }
        public string TargetName { get; private set; }

        public void Jump()
        {
            ServiceManager.Get<IJumpService>().JumpTo(this);
        }

		public JumpTarget(IIdentifiable target, JumpTargetType targetType, bool specifyTypeName = false)
        {
            Target = target;
            TargetType = targetType;
            // Target and TargetType are assigned first because the service receives this partly
            // built object to compute its name.
            TargetName = ServiceManager.Get<IJumpService>().GetTargetName(this, specifyTypeName);
        }
    }
}
