/*
 * Logger contract with a setup call taking a SourceType and version, plus three severity methods
 * that each take a source name and a message.
 */
namespace MS.Data.Logging
{
    public interface IMsLogger
    {
        void Initialize(SourceType source, string version);

        void Info(string sourceName, string action, string message);

        void Warning(string sourceName, string source, string message);

        void Error(string sourceName, string source, string message);
    }
}
