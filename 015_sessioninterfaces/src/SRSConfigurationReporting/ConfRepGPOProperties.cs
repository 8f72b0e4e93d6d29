using System;

namespace sessioninterfaces.SRSConfigurationReporting
{
    /// <summary>
    /// Holds one group policy setting: its internal name and up to ten string values.
    /// </summary>
    public class ConfRepGPOProperties : IConfRepGPOProperties
    {
        private string _SettingInternalName;
        /// <summary>
        /// Value0 to Value9 are independent slots; any of them can stay null when a setting has
        /// fewer values.
        /// </summary>
        private string _Value0;
        private string _Value1;
        private string _Value2;
        private string _Value3;
        private string _Value4;
        private string _Value5;
        private string _Value6;
        private string _Value7;
        private string _Value8;
        private string _Value9;

        /// <summary>
        /// Gets or sets group policy settings name.
        /// </summary>
        /// <value>Internal setting name as string object  <see cref="T:System.String"/> </value>
        public string SettingInternalName { get { return this._SettingInternalName; } set { this._SettingInternalName = value; } }

        /// <summary>
        /// Gets or sets group policy settings value.
        /// </summary>
        /// <value>Setting value as string object  <see cref="T:System.String"/> </value>
        public string Value0 { get { return this._Value0; } set { this._Value0 = value; } }

        /// <summary>
        /// Gets or sets group policy settings value.
        /// </summary>
        /// <value>Setting value as string object  <see cref="T:System.String"/> </value>
        public string Value1 { get { return this._Value1; } set { this._Value1 = value; } }

        /// <summary>
        /// Gets or sets group policy settings value.
        /// </summary>
        /// <value>Setting value as string object  <see cref="T:System.String"/> </value>
        public string Value2 { get { return this._Value2; } set { this._Value2 = value; } }

        /// <summary>
        /// Gets or sets group policy settings value.
        /// </summary>
        /// <value>Setting value as string object  <see cref="T:System.String"/> </value>
        public string Value3 { get { return this._Value3; } set { this._Value3 = value; } }

        /// <summary>
        /// Gets or sets group policy settings value.
        /// </summary>
        /// <value>Setting value as string object  <see cref="T:System.String"/> </value>
        public string Value4 { get { return this._Value4; } set { this._Value4 = value; } }

        /// <summary>
        /// Gets or sets group policy settings value.
        /// </summary>
        /// <value>Setting value as string object  <see cref="T:System.String"/> </value>
        public string Value5 { get { return this._Value5; } set { this._Value5 = value; } }

        /// <summary>
        /// Gets or sets group policy settings value.
        /// </summary>
        /// <value>Setting value as string object  <see cref="T:System.String"/> </value>
        public string Value6 { get { return this._Value6; } set { this._Value6 = value; } }

        /// <summary>
        /// Gets or sets group policy settings value.
        /// </summary>
        /// <value>Setting value as string object  <see cref="T:System.String"/> </value>
        public string Value7 { get { return this._Value7; } set { this._Value7 = value; } }

        /// <summary>
        /// Gets or sets group policy settings value.
        /// </summary>
        /// <value>Setting value as string object  <see cref="T:System.String"/> </value>
        public string Value8 { get { return this._Value8; } set { this._Value8 = value; } }

        /// <summary>
        /// Gets or sets group policy settings value.
        /// </summary>
        /// <value>Setting value as string object  <see cref="T:System.String"/> </value>
        public string Value9 { get { return this._Value9; } set { this._Value9 = value; } }

    }
}
