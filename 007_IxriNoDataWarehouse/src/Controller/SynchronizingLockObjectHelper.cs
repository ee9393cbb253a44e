using IxriNo.DataWarehouse.Models;
using IxriNo.DataWarehouse.Models.Storable;
using System.Collections.Generic;

namespace IxriNo.DataWarehouse.Controller
{
    /// <summary>
    /// Remembers the locks this instance took, keyed by Hashcode. This prevents double locking and
    /// lets all of them be released at once.
    /// </summary>
    public class SynchronizingLockObjectHelper
    {
        private IxriNo.DataWarehouse.Controller.Synchronizing.SynchronizingLogDataAccessObject _syncLog;
        private Dictionary<string, IStorableBase> _lockedByMe;

        public SynchronizingLockObjectHelper(DataCollection dataCollection)
        {
            _lockedByMe = new Dictionary<string, IStorableBase>();
            _syncLog = new IxriNo.DataWarehouse.Controller.Synchronizing.SynchronizingLogDataAccessObject(dataCollection);
        }

        public void LockObject(IStorableBase storable)
        {
            if (!ObjectIsLockedByMe(storable))
            {
                // The shared log is locked before the local record is made, so a throwing lock
                // call leaves nothing recorded.
                _syncLog.LockObject(storable, null);
                _lockedByMe.Add(storable.Hashcode, storable);
            }
        }

        public void LockObject(ArticleSummary storable)
        {
            if (!ObjectIsLockedByMe(storable))
            {
                // ArticleSummary uses the log's own overload and is tracked in the same dictionary
                // by Hashcode.
                _syncLog.LockObject(storable);
                _lockedByMe.Add(storable.Hashcode, storable);
            }
        }

        public void ReleaseObject(IStorableBase storable)
        {
            if (ObjectIsLockedByMe(storable))
            {
                _syncLog.ReleaseObject(storable);
                _lockedByMe.Remove(storable.Hashcode);
            }
        }

        public void ReleaseObject(ArticleSummary storable)
        {
            if (ObjectIsLockedByMe(storable))
            {
                _syncLog.ReleaseObject(storable);
                _lockedByMe.Remove(storable.Hashcode);
            }
        }

        public void ReleaseAllObjectsLockedByMe()
        {
            // Releases every tracked lock in the shared log, then clears the local record.
            foreach(var lockedObject in _lockedByMe)
            {
                _syncLog.ReleaseObject(lockedObject.Value);
            }
            _lockedByMe.Clear();
        }

        public void OpenObject(IStorableBase storable)
        {
            _syncLog.OpenObject(storable);
        }

        public void CloseObject(IStorableBase storable)
        {
            _syncLog.CloseObject(storable);
        }

        /// <summary>
        /// Determines wether the given object is locked by any other user
        /// </summary>
        /// <param name="storable">The object to check for locks</param>
        /// <returns>true if the object is locked, otherwise false</returns>
        public bool ObjectIsLocked(IStorableBase storable)
        {
            string user = null;
            return ObjectIsLocked(storable, ref user);
        }

         /// <summary>
        /// Determines wether the given object is locked by any other user
        /// </summary>
        /// <param name="storable">The object to check for locks</param>
        /// <param name="user">The user which locked the given object</param>
        /// <returns>true if the object is locked, otherwise false</returns>
        public bool ObjectIsLocked(IStorableBase storable, ref string user)
        {
            bool isLocked = false;

            // Objects locked by this helper never count as locked. Only other users' locks do, and
            // user stays unchanged for objects this helper locked.
            if (!_lockedByMe.ContainsKey(storable.Hashcode))
                isLocked = _syncLog.ObjectIsLocked(storable, ref user);

            return isLocked;
        }

        /// <summary>
        /// Determines wether the given object is locked by me
        /// </summary>
        /// <param name="storable">The object to check for locks</param>
        /// <returns>true if the object is locked, otherwise false</returns>
        public bool ObjectIsLockedByMe(IStorableBase storable)
        {
            // Checks only the local record and does not query the shared log.
            return _lockedByMe.ContainsKey(storable.Hashcode);
        }
        /// <summary>
        /// Determines wether the given object is locked by me
        /// </summary>
        /// <param name="storable">The object to check for locks</param>
        /// <returns>true if the object is locked, otherwise false</returns>
        public bool ObjectIsLockedByMe(ArticleSummary storable)
        {
            return _lockedByMe.ContainsKey(storable.Hashcode);
        }
    }
}
