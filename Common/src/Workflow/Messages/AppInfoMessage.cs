/*
 * Carries an application version and an optional Notification as a workflow message. The
 * parameterless constructor builds version 0.0.0 through the three-argument one, and OnClone
 * copies both property values into a fresh instance.
 */
using Common.DTO;

namespace Common.Workflow.Messages
{
    public class AppInfoMessage : WorkflowMessage
    {
        public VersionInfo AppVersion { get; set; }
        public Notification Notification { get; set; }

        public AppInfoMessage() : this(0, 0, 0) { }

        public AppInfoMessage(int _majorVersion, int _minorVersion, int _releaseVersion)
        {
            AppVersion = new VersionInfo()
            {
                MajorVersion = _majorVersion,
                MinorVersion = _minorVersion,
                ReleaseVersion = _releaseVersion,
            };
        }

        protected override WorkflowMessage OnClone()
        {
            AppInfoMessage info = new AppInfoMessage();
            info.AppVersion = this.AppVersion;
            info.Notification = this.Notification;
            return info;
        }
    }
}
