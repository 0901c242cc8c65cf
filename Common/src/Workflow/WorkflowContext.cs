using System.Collections.Generic;
using Common.DTO;

namespace Common.Workflow
{
    /// <summary>
    /// State shared by the nodes of one workflow: the current device (a node may swap in the
    /// re-attached one), the asset sources by key and what earlier nodes found out.
    /// </summary>
    public class WorkflowContext
    {
        private readonly Dictionary<string, IWorkflowAssetSource> assetSources = new Dictionary<string, IWorkflowAssetSource>();

        public CommonDevice Device { get; set; }
        public IWorkflowLargeAssetSource LargeFileSource { get; set; }
        public VersionInfo FirmwareVersion { get; set; }
        public WorkflowPowerOn PowerOnType { get; set; }
        public bool DefaultBootloaderValues { get; set; }
        public bool SkipBackupProcess { get; set; }
        public bool TinittusIsEnabledOnServer { get; set; }
        public bool TinitusIsEnabledOnDevice { get; set; }
        public bool ShowProgress { get; set; }

        public WorkflowContext(CommonDevice device, IWorkflowAssetSource assetSource = null, IWorkflowLargeAssetSource largeFileSource = null)
        {
            Device = device;
            LargeFileSource = largeFileSource;
            ShowProgress = true;
            if(assetSource != null)
            {
                AddAssetSource(assetSource);
            }
        }

        /// <summary>
        /// A source added under a key already present replaces the earlier one.
        /// </summary>
        public void AddAssetSource(IWorkflowAssetSource source)
        {
            lock(assetSources)
            {
                assetSources[source.AssetSourceProviderKey] = source;
            }
        }

        public IWorkflowAssetSource GetAssetSourceByKey(string key)
        {
            IWorkflowAssetSource source = null;
            lock(assetSources)
            {
                assetSources.TryGetValue(key, out source);
            }
            return source;
        }
    }
}
