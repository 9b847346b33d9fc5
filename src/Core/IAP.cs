/*
 * Singleton holding the store SKU strings for five gem packs and the callbacks for restoring
 * purchases. A failed restore logs its message as an error, a restored transaction logs it as
 * info, and a successful restore does nothing.
 */
using UnityEngine;

namespace Core
{
    using UnityEngine.Purchasing;
    using UnityEngine.Purchasing.Security;
    using Utils;

    public class IAP : Singleton<IAP>
    {
        const string GOOGLE_PUBLIC_LICENSE_KEY = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
        
        public const string SKU_GEM_01 = "gem-01";
        public const string SKU_GEM_05 = "gem-05";
        public const string SKU_GEM_10 = "gem-10";
        public const string SKU_GEM_25 = "gem-25";
        public const string SKU_GEM_50 = "gem-50";

        private void OnRestoreFailed(string errorMsg)
        {
            Debug.LogError(errorMsg);
        }

        private void OnRestoreSucceeded()
        {
        }

        private void OnTransactionRestored(string msg)
        {
            Debug.Log(msg);
        }
    }
}
