/*
 * Describes one device entry for the black and white lists in the USB blocker configuration, which
 * XmlSerializer writes out with the rest of the state. Each entry carries a device class, up to
 * three identifiers and a comment. The constructors either fill all the identifiers or fill only
 * the one chosen by a BWDevParam value.
 */
namespace PrivaLio.AgentState
{
    using System;
    using System.Xml.Serialization;

    public class BWDevice
    {
        /// <summary>
        /// New entries are enabled unless they are built with the bool constructor.
        /// </summary>
        public bool Enable = true;
        public string DevClass = string.Empty;
        public string DeviceID = string.Empty;
        public string ProductID = string.Empty;
        public string VendorID = string.Empty;
        public string Comment = string.Empty;
        /// <summary>
        /// XmlSerializer needs this public parameterless constructor to rebuild entries when it
        /// reads the lists back.
        /// </summary>
        public BWDevice()
        {
        }
        public BWDevice(bool enable)
        {
            Enable = enable;
        }
        public BWDevice(string DevClass, BWDevParam devParam, string devParamValue, string Comment)
        {
            Enable = true;
            this.DevClass = DevClass;
            // Only the identifier named by devParam is set and the other two stay empty. For
            // example, new BWDevice("c", BWDevParam.VendorID, "v", "n") gives VendorID "v" with
            // empty DeviceID and ProductID. A devParam value outside the three cases sets no
            // identifier.
            switch (devParam)
            {
                case BWDevParam.DeviceID:
                    {
                        this.DeviceID = devParamValue;
                        break;
                    }
                case BWDevParam.ProductID:
                    {
                        this.ProductID = devParamValue;
                        break;
                    }
                case BWDevParam.VendorID:
                    {
                        this.VendorID = devParamValue;
                        break;
                    }
            }
            this.Comment = Comment;
        }
        public BWDevice(string DevClass, string DeviceID, string ProductID, string VendorID, string Comment)
        {
            Enable = true;
            this.DevClass = DevClass;
            this.DeviceID = DeviceID;
            this.ProductID = ProductID;
            this.VendorID = VendorID;
            this.Comment = Comment;
        }
        [Obsolete("Only 3.5, 3.6 versions")]
        public BWDevice(BWDevParam devParam, string devParamValue, string Comment)
        {
            Enable = true;
            switch (devParam)
            {
                case BWDevParam.DeviceID:
                    {
                        this.DeviceID = devParamValue;
                        break;
                    }
                case BWDevParam.ProductID:
                    {
                        this.ProductID = devParamValue;
                        break;
                    }
                case BWDevParam.VendorID:
                    {
                        this.VendorID = devParamValue;
                        break;
                    }
            }
            this.Comment = Comment;
        }
        [Obsolete("Only 3.5, 3.6 versions")]
        public BWDevice(string DeviceID, string ProductID, string VendorID, string Comment)
        {
            Enable = true;
            this.DeviceID = DeviceID;
            this.ProductID = ProductID;
            this.VendorID = VendorID;
            this.Comment = Comment;
        }
    }
}
