/*
 * Resolves a button image stream and an audio sample file name from the names given.
 */
using System.IO;

namespace Common
{
    public interface ICommonResourceFactory
    {
        Stream GetButtonImage(string buttonImageName);

        string GetAudioSampleFileName(string audioFileName);
    }
}
