/*
 * Abstract Unity component holding credential hooks: one side returns a username and password, the
 * other accepts or rejects such a pair.
 */
using System.Threading.Tasks;
using UnityEngine;

namespace AutoUpdater
{
    public abstract class AutoUpdaterAuthenticator : MonoBehaviour
    {
        public abstract Task<(string username, string password)> OnClientAuthenticate();
        public abstract Task<bool> OnServerAuthenticate(string username, string password);
        
        /// <summary>
        /// Returns the same constant for every id unless a subclass overrides it.
        /// </summary>
        public virtual Task<string> GetEncryptionKey(string id)
        {
            return Task.FromResult("ENCRYPTION_KEY_PLACEHOLDER");
        }
    }
}
