/*
 * Builds the text of the log and error messages used across the updater; each method only formats
 * its arguments into a string. Callers such as ChunkyFile, Cryptographer and Launcher pass these
 * strings to Logger or to failure events, and sometimes nest one message inside another, as when
 * the reason of an invalid-argument message is a file-not-found message.
 */
namespace AutoUpdater
{
    public static class Messages
    {
        public static string ConnectionStatus(string status)
        {
            return $"Connection status: {status}";
        }
        
        /// <summary>
        /// Example: DownloadProgress(40) gives "Downloaded 40 % " with a trailing space, while
        /// DownloadProgress(40, "a.zip") gives "Downloaded 40 % to a.zip".
        /// </summary>
        public static string DownloadProgress(int percentage, string filepath = "")
        {
            return $"Downloaded {percentage} % {(string.IsNullOrEmpty(filepath) ? string.Empty : "to " + filepath)}";
        }
        
        public static string DirectoryNotFound(string path, string variableName = "")
        {
            // When a variable name is given, it is appended right after "found " with no other
            // wording.
            return $"Directory {path} was not found {(!string.IsNullOrEmpty(variableName) ? variableName : "")}";
        }
        
        public static string InvalidArgument(string argumentName, string reason = "")
        {
            // An empty reason leaves the text ending in a period and a trailing space.
            return $"Argument {argumentName} was invalid. {reason}";
        }
        
        public static string NullReference(string name)
        {
            return $"Null reference exception, {name} was null.";
        }
        
        public static string AuthenticationMessage(bool success)
        {
            return success ? "Authentication successful" : "Authentication failed";
        }

        public static string LauncherFailed(string reason)
        {
            return $"Launcher failed. {reason}";
        }

        public static string FileReadException(string filepath, string exceptionMessage)
        {
            // The exception message is concatenated as is, so a null message leaves nothing after
            // "was ".
            return $"An exception occurred when reading the file {filepath}. The exception message was " + exceptionMessage;
        }

        public static string FileNotFound(string path)
        {
            return $"The file {path} was not found";
        }
        
        public static string VersionFileNotFound(string path)
        {
            return $"Version file was not found at {path}";
        }

        public static string HttpRequestError(string url, string code, string content)
        {
            return $"The Http request to the url {url} failed with code {code}. {content}";
        }

        public static string SerializationError(string errorMessage)
        {
            return $"Serialization failed due to {errorMessage}";
        }

        public static string CouldNotConnect(string reason = "")
        {
            return $"Could not connect. {reason}";
        }

        public static string RemoteVersionInfo(string remoteVersion)
        {
            // Null and empty both print as "null", so the log cannot tell them apart.
            return $"Remote version is {(string.IsNullOrEmpty(remoteVersion) ? "null" : remoteVersion)}";
        }
        
        public static string ChunkDownloadTimeout()
        {
            return "Failed to download a chunk in time. Decrease the chunk size or increase the download timeout.";
        }

        public static string Timeout(string context)
        {
            return $"Operation timed out. {context}";
        }

        public static string NotConnected(string context = "")
        {
            return $"Error, not connected. {context}";
        }
        
        public static string LocalVersionInfo(string localVersion)
        {
            // Same rule as RemoteVersionInfo; Launcher passes null here when no version file
            // exists.
            return $"Local version is {(string.IsNullOrEmpty(localVersion) ? "null" : localVersion)}";
        }

        public static string EncryptionError(string reason)
        {
            return $"Encryption error. {reason}";
        }
        
        public static string AuthenticationError(string reason)
        {
            return $"Authentication error. {reason}";
        }

        /// <summary>
        /// Takes a long, so both int indexes and long byte offsets convert to it implicitly.
        /// </summary>
        public static string IndexOutOfRange(string variableName, long value)
        {
            return $"Index for {variableName} is out of range: {value}";
        }
    }
}
