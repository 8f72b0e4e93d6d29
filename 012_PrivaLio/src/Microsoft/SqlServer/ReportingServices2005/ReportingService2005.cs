using System;
using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace Microsoft.SqlServer.ReportingServices2005
{
    /// <summary>
    /// Client of the report server's ReportService2005.asmx SOAP endpoint, with the methods
    /// SRS_Util calls. The caller sets Url and Credentials before the first call.
    /// </summary>
    [WebServiceBinding(Name = "ReportingService2005Soap", Namespace = ReportingService2005.Ns)]
    public class ReportingService2005 : SoapHttpClientProtocol
    {
        internal const string Ns = "http://schemas.microsoft.com/sqlserver/2005/06/30/reporting/reportingservices";

        [SoapDocumentMethod(Ns + "/ListChildren", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlArray("CatalogItems")]
        public CatalogItem[] ListChildren(string Item, bool Recursive)
        {
            object[] results = this.Invoke("ListChildren", new object[] { Item, Recursive });
            return (CatalogItem[])results[0];
        }

        [SoapDocumentMethod(Ns + "/FindItems", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlArray("Items")]
        public CatalogItem[] FindItems(string Folder, BooleanOperatorEnum BooleanOperator, SearchCondition[] Conditions)
        {
            object[] results = this.Invoke("FindItems", new object[] { Folder, BooleanOperator, Conditions });
            return (CatalogItem[])results[0];
        }

        [SoapDocumentMethod(Ns + "/CreateFolder", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void CreateFolder(string Folder, string Parent, Property[] Properties)
        {
            this.Invoke("CreateFolder", new object[] { Folder, Parent, Properties });
        }

        [SoapDocumentMethod(Ns + "/CreateDataSource", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void CreateDataSource(string DataSource, string Parent, bool Overwrite, DataSourceDefinition Definition, Property[] Properties)
        {
            this.Invoke("CreateDataSource", new object[] { DataSource, Parent, Overwrite, Definition, Properties });
        }

        [SoapDocumentMethod(Ns + "/CreateReport", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlArray("Warnings")]
        public Warning[] CreateReport(string Report, string Parent, bool Overwrite, [XmlElement(DataType = "base64Binary")] byte[] Definition, Property[] Properties)
        {
            object[] results = this.Invoke("CreateReport", new object[] { Report, Parent, Overwrite, Definition, Properties });
            return (Warning[])results[0];
        }

        [SoapDocumentMethod(Ns + "/GetItemDataSources", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlArray("DataSources")]
        public DataSource[] GetItemDataSources(string Item)
        {
            object[] results = this.Invoke("GetItemDataSources", new object[] { Item });
            return (DataSource[])results[0];
        }

        [SoapDocumentMethod(Ns + "/SetItemDataSources", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        public void SetItemDataSources(string Item, DataSource[] DataSources)
        {
            this.Invoke("SetItemDataSources", new object[] { Item, DataSources });
        }

        [SoapDocumentMethod(Ns + "/GenerateModel", RequestNamespace = Ns, ResponseNamespace = Ns, Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
        [return: XmlArray("Warnings")]
        public Warning[] GenerateModel(string DataSource, string Model, string Parent, Property[] Properties)
        {
            object[] results = this.Invoke("GenerateModel", new object[] { DataSource, Model, Parent, Properties });
            return (Warning[])results[0];
        }
    }

    [XmlType(Namespace = ReportingService2005.Ns)]
    public class CatalogItem
    {
        public string Path;
    }

    [XmlType(Namespace = ReportingService2005.Ns)]
    [XmlInclude(typeof(SearchCondition))]
    public class Property
    {
        public string Name;
        public string Value;
    }

    [XmlType(Namespace = ReportingService2005.Ns)]
    public class SearchCondition : Property
    {
        public ConditionEnum Condition;

        [XmlIgnore]
        public bool ConditionSpecified;
    }

    [XmlType(Namespace = ReportingService2005.Ns)]
    public enum ConditionEnum
    {
        Contains,
        Equals,
    }

    [XmlType(Namespace = ReportingService2005.Ns)]
    public enum BooleanOperatorEnum
    {
        And,
        Or,
    }

    [XmlType(Namespace = ReportingService2005.Ns)]
    [XmlInclude(typeof(DataSourceDefinition))]
    [XmlInclude(typeof(DataSourceReference))]
    public class DataSourceDefinitionOrReference
    {
    }

    [XmlType(Namespace = ReportingService2005.Ns)]
    public class DataSourceDefinition : DataSourceDefinitionOrReference
    {
        public string Extension;
        public string ConnectString;
        public CredentialRetrievalEnum CredentialRetrieval;
        public bool WindowsCredentials;
        public bool ImpersonateUser;

        [XmlIgnore]
        public bool ImpersonateUserSpecified;

        public string Prompt;
        public string UserName;
        public string Password;
        public bool Enabled;

        [XmlIgnore]
        public bool EnabledSpecified;
    }

    [XmlType(Namespace = ReportingService2005.Ns)]
    public class DataSourceReference : DataSourceDefinitionOrReference
    {
        public string Reference;
    }

    [XmlType(Namespace = ReportingService2005.Ns)]
    public class DataSource
    {
        public string Name;

        [XmlElement("DataSourceDefinition", typeof(DataSourceDefinition))]
        [XmlElement("DataSourceReference", typeof(DataSourceReference))]
        public DataSourceDefinitionOrReference Item;
    }

    [XmlType(Namespace = ReportingService2005.Ns)]
    public class Warning
    {
    }

    public class CreateBatchCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal CreateBatchCompletedEventArgs(Exception e, bool cancelled, object userState) : base(e, cancelled, userState) { }
    }

    public class CreateModelCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal CreateModelCompletedEventArgs(Exception e, bool cancelled, object userState) : base(e, cancelled, userState) { }
    }

    public class CreateReportHistorySnapshotCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal CreateReportHistorySnapshotCompletedEventArgs(Exception e, bool cancelled, object userState) : base(e, cancelled, userState) { }
    }

    public class CreateDataDrivenSubscriptionCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal CreateDataDrivenSubscriptionCompletedEventArgs(Exception e, bool cancelled, object userState) : base(e, cancelled, userState) { }
    }

    public class CreateReportCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal CreateReportCompletedEventArgs(Exception e, bool cancelled, object userState) : base(e, cancelled, userState) { }
    }

    public class CancelJobCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal CancelJobCompletedEventArgs(Exception e, bool cancelled, object userState) : base(e, cancelled, userState) { }
    }

    public class CreateScheduleCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal CreateScheduleCompletedEventArgs(Exception e, bool cancelled, object userState) : base(e, cancelled, userState) { }
    }

    public class CreateSubscriptionCompletedEventArgs : AsyncCompletedEventArgs
    {
        internal CreateSubscriptionCompletedEventArgs(Exception e, bool cancelled, object userState) : base(e, cancelled, userState) { }
    }
}
