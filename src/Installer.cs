/*
 * Abstract Unity component whose subclasses install from a source path into a target folder and
 * report success as a bool.
 */
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Events;

namespace AutoUpdater
{
    public abstract class Installer : MonoBehaviour
    {
        public abstract Task<bool> Install(string source, string target);

        public UnityEvent OnInstallingGame = new UnityEvent();
    }
}
