/*
 * Keeps garage settings: a parameters object per vehicle type and the currently selected type,
 * raising CurrentGarageVehicleTypeChanged when the selection changes. The constructor makes sure
 * the dictionary exists and that the selection is a defined enum value. GetSerializableParameters
 * creates and stores an entry on first request, so later calls return that same instance. ToString
 * lists the selection and every stored entry.
 */
using System;
using System.Collections.Generic;

namespace Garage
{
	public class GarageConfig
    {
        public Dictionary<VehicleType, GarageVehicleSerializableParameters> vehiclesParameters { get; set; }
        /// <summary>
        /// Writing this backing property directly skips the change event; only CurrentVehicleType
        /// raises it.
        /// </summary>
        public VehicleType currentVehicleType { get; set; }
        public VehicleType CurrentVehicleType
        {
            get
            {
                return currentVehicleType;
            }
            set
            {
                // Assigning the value already held raises no event.
                if (currentVehicleType != value)
                {
                    currentVehicleType = value;
                    OnCurrenGarageVehicleTypeChanged(value);
                }
            }
        }

        public event Action<VehicleType> CurrentGarageVehicleTypeChanged;

        void OnCurrenGarageVehicleTypeChanged(VehicleType vehicleType)
        {
            if (CurrentGarageVehicleTypeChanged != null)
            {
                CurrentGarageVehicleTypeChanged(vehicleType);
            }
        }

        public GarageConfig()
        {
            if (vehiclesParameters == null)
            {
                vehiclesParameters = new Dictionary<VehicleType, GarageVehicleSerializableParameters>();
            }

            // A new instance starts at the enum's zero value; if zero is not a defined member, the
            // first entry of VehicleTypesOrder is used instead.
            if (!Enum.IsDefined(typeof(VehicleType), this.CurrentVehicleType))
            {
                this.CurrentVehicleType = ShowCurrencyPopupAtEndScreen.VehicleTypesOrder[0];
            }
        }

        public GarageVehicleSerializableParameters GetSerializableParameters(VehicleType vehicleType)
        {
            GarageVehicleSerializableParameters garageVehicleSerializableParameters;
            // On a miss, a fresh entry is added to vehiclesParameters, so lookups grow the
            // dictionary.
            if (!vehiclesParameters.TryGetValue(vehicleType, out garageVehicleSerializableParameters))
            {
                garageVehicleSerializableParameters = new GarageVehicleSerializableParameters(vehicleType);
                vehiclesParameters.Add(vehicleType, garageVehicleSerializableParameters);
            }
            return garageVehicleSerializableParameters;
        }

        public override string ToString()
        {
            string res = "[GARAGE CONFIG]\nCurrentVehicleType: " + this.currentVehicleType;

            string vehiclesStr = string.Empty;
            int count = 0;
            foreach (KeyValuePair<VehicleType, GarageVehicleSerializableParameters> kvp in this.vehiclesParameters)
            {
                count++;
                vehiclesStr += "\n" + kvp.Key.ToString() + ": " + kvp.Value.ToString();
            }
            // With two stored entries this yields the header, ", Vehicles Count: 2", then one line
            // per entry.
            return res + ", Vehicles Count: " + count + vehiclesStr;
        }
    }
}
