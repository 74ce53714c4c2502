/*
 * Saves and loads one ShopData under the relative path "Store/StoreData" using the inherited
 * SaveData and LoadData methods. Public static calls forward to a single lazily created instance.
 */
using UnityEngine;
using DataManagement;

namespace IAP {
    public class StoreDataManager : DocsDataManager {
        private static StoreDataManager instance;
        private readonly string relativeFilePath = "Store/";
        private readonly string fileName = "StoreData";

        /// <summary>
        /// Built on the first call to either static method; every later call reuses the same
        /// object.
        /// </summary>
        private static StoreDataManager Instance {
            get {
                if (instance == null) {
                    instance = new StoreDataManager();
                }
                return instance;
            }
        }

        private string FilePath {
            get {
                // "Store/" plus "StoreData" gives "Store/StoreData".
                return relativeFilePath + fileName;
            }
        }

        // Public Static Methods
        public static void SaveStoreData(ShopData data) {
            Instance.saveStoreData(data);
        }
        public static ShopData LoadStoreData() {
            return Instance.loadStoreData();
        }
        // End Public Static Methods

        // Private Methods
        private void saveStoreData(ShopData data) {
            // Creates the "Store/" folder before SaveData writes the file into it.
            IOUtils.CreateDirectoryInDataPath(relativeFilePath);
            SaveData(FilePath, data);
         }
        
        private ShopData loadStoreData() {
            ShopData data = LoadData<ShopData>(FilePath);

            // When LoadData returns null, callers get a new empty ShopData instead, so
            // LoadStoreData never returns null.
            if(data == null) {
                data = new ShopData();
            }

            return data;
        }
        // End Private Methods
    }
}
