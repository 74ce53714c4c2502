/*
 * Lazily builds one shared manager that reads vehicle prices from a bundled JSON asset and the
 * player's saved garage config, and creates a fresh config when none is saved. It saves that
 * config whenever the config's current vehicle changes.
 */
using System.Collections.Generic;
using System.Text.Json;
using DataManagement;
using UnityEngine;

namespace Garage
{
	/// <summary>
	/// Keeps the GarageConfig under "Garage/garageConfig" (saved on each vehicle change and upgrade)
	/// and the vehicles' prices from the Resources text asset "Garage/GarageData".
	/// </summary>
	public class GarageConfigDataManager : DocsDataManager
	{
		public class VehicleData
		{
			public int price;
			public int[] upgradePrices;
		}

		const string filePath = "Garage/garageConfig";

		private static GarageConfigDataManager instance;
		private Dictionary<VehicleType, VehicleData> vehiclesData;

		public static GarageConfigDataManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new GarageConfigDataManager();
					// Loading here, before the instance is returned, means Config and the price
					// table are ready on first access.
					instance.LoadConfig();
				}
				return instance;
			}
		}

		public GarageConfig Config { get; private set; }

		public VehicleData GetVehicleData(VehicleType vehicleType)
		{
			// The dictionary indexer throws for a vehicle type that is missing from the price
			// data.
			return vehiclesData[vehicleType];
		}

		public void SaveConfig()
		{
			SaveData(filePath, Config);
		}

		private void LoadConfig()
		{
			vehiclesData = JsonSerializer.Deserialize<Dictionary<VehicleType, VehicleData>>(Resources.Load<TextAsset>("Garage/GarageData").text, JsonOptions);
			Config = LoadData<GarageConfig>(filePath);
			if (Config == null)
			{
				Config = new GarageConfig();
			}
			Config.CurrentGarageVehicleTypeChanged += HandleCurrentGarageVehicleTypeChanged;
		}

		private void HandleCurrentGarageVehicleTypeChanged(VehicleType vehicleType)
		{
			SaveConfig();
		}
	}
}
