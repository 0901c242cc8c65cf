/*
 * Large asset bytes, given as one array or as several.
 */
using System.Collections.Generic;

namespace Common.Workflow
{
	public interface IWorkflowLargeAssetSource
	{
		byte[] FileBytes { get; }
		IEnumerable<byte[]> FilesBytes { get; }
	}
}
