/*
 * Finds a HID device by vendor and product ID whose manufacturer and product strings match fixed
 * values, caches its attributes, and exchanges reports with it through a HidSharp stream. The
 * constructor and Connect both go through FindDevice, which searches only while no device is held.
 * Connect then opens the stream that Write and Read use, so Connect must succeed before any
 * transfer. IsConnected rescans on its own, without touching the held device or stream.
 */
using HidSharp;
using System;
using System.Collections.Generic;
using System.Linq;

namespace UrzadzenieHID
{
    /// <summary>
    /// A test library for Human Interface (USB) Devices
    /// </summary>
    public class HumanInterfaceDevice : IDisposable
    {
        /// <summary>
        /// Created by FindDevice; IsConnected reuses it, so it depends on the constructor having
        /// run a search.
        /// </summary>
        private HidDeviceLoader hidDeviceLoader;
        private List<HidDevice> allDevices;
        /// <summary>
        /// Null means no match is held, and the next FindDevice call searches again.
        /// </summary>
        private HidDevice myDevice;

        /// <summary>
        /// Null until a Connect succeeds, so Write and Read throw inside their try blocks and
        /// return false. Dispose closes the stream but leaves the reference set.
        /// </summary>
        private HidStream myDeviceStream;
        private int vendorID;
        private int productID;
        private int maxFeatureReportLength { get; set; }
        private int maxInputReportLength { get; set; }
        private int maxOutputReportLength { get; set; }
        private int productVersion { get; set; }
        private string devicePath { get; set; }
        private string manufacturer { get; set; }
        private string productName { get; set; }
        private string serialNumber { get; set; }

        #region Properties

        public int VendorID { get { return vendorID; } }
        public int ProductID { get { return productID; } }
        public int MaxFeatureReportLength { get { return maxFeatureReportLength; } }
        public int MaxInputReportLength { get { return maxInputReportLength; } }
        public int MaxOutputReportLength { get { return maxOutputReportLength; } }
        public int ProductVersion { get { return productVersion; } }
        public string DevicePath { get { return devicePath; } }
        public string Manufacturer { get { return manufacturer; } }
        public string ProductName { get { return productName; } }
        public string SerialNumber { get { return serialNumber; } }
        #endregion

        /// <summary>
        /// A test library for Human Interface (USB) Devices
        /// </summary>
        public HumanInterfaceDevice(int VendorID, int ProductID)
        {
            vendorID = VendorID;
            productID = ProductID;
            FindDevice();
        }

        public Boolean Connect()
        {
            FindDevice();
            if (myDevice == null)
                return false;
            // The strings are compared, case-sensitively, against the copies FindDevice cached.
            if(!Manufacturer.Equals("Brirazo s. j."))
                return false;
            if(!ProductName.Equals("Uniwersalny Konfigurator Radiowy"))
                return false;
            if (!myDevice.TryOpen(out myDeviceStream))
                return false;
            
            return true;
        }

        public void Dispose()
        {
            if (myDeviceStream != null)
                myDeviceStream.Dispose();
        }

        public Boolean ReConnect()
        {
            // The stream of the earlier Connect is closed before a new one is opened.
            Dispose();
            // Clearing the held device makes FindDevice inside Connect search the bus again
            // instead of reusing the old match.
            myDevice = null;
            return Connect();
        }

        public Boolean Write(byte[] buffer)
        {
            try
            {
                // One extra leading byte holds report ID 0, so a 3-byte buffer {a,b,c} is sent as
                // {0,a,b,c}. A null buffer or missing stream throws here and yields false.
                byte[] _buffer = new byte[buffer.Length + 1];
                buffer.CopyTo(_buffer, 1);
                _buffer[0] = 0; //place Report ID at first byte of the buffer
                myDeviceStream.Write(_buffer);
            }
            catch
            {
                return false;
            }
            return true;
        }

        public Boolean Read(out byte[] buffer)
        {
            try
            {
                // The report from the stream starts with its report ID. That byte is dropped, so a
                // 65-byte report comes back as 64 bytes.
                buffer = myDeviceStream.Read();
                byte[] _buffer = new byte[buffer.Length - 1];
                Array.Copy(buffer, 1, _buffer, 0, _buffer.Length);
                buffer = _buffer;
            }
            catch
            {
                buffer = null;
                return false;
            }
            return true;
        }

        public Boolean IsConnected()
        {
            allDevices = hidDeviceLoader.GetDevices(vendorID, productID).ToList();
            // Only reports whether a matching device is present now. The held device and cached
            // attributes stay as they were.
            HidDevice found = allDevices.FirstOrDefault(dev =>  dev.Manufacturer.Equals("Brirazo s. j.")&&dev.ProductName.Equals("Uniwersalny Konfigurator Radiowy"));
            if (found == null)
                return false;
            return true;
        }

        private void FindDevice()
        {
            if (myDevice == null)
            {
                try
                {
                    hidDeviceLoader = new HidDeviceLoader();
                    allDevices = hidDeviceLoader.GetDevices(vendorID, productID).ToList();
                    // When nothing matches, the next line reads from null. The exception lands in
                    // the catch and leaves the cached attributes from any earlier match unchanged.
                    myDevice = allDevices.FirstOrDefault(dev =>  dev.Manufacturer.Equals("Brirazo s. j.") && dev.ProductName.Equals("Uniwersalny Konfigurator Radiowy"));

                    devicePath = myDevice.DevicePath;
                    manufacturer = myDevice.Manufacturer;
                    maxFeatureReportLength = myDevice.MaxFeatureReportLength;
                    maxInputReportLength = myDevice.MaxInputReportLength;
                    maxOutputReportLength = myDevice.MaxOutputReportLength;
                    productName = myDevice.ProductName;
                    productVersion = myDevice.ProductVersion;
                    serialNumber = myDevice.SerialNumber;
                }
                catch
                {
                    // Nothing is kept from a failed search, so the next call searches again.
                    myDevice = null;
                }
            }
        }
    }
}
