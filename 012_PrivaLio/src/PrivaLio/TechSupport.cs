namespace PrivaLio
{
    /// <summary>
    /// One way to reach technical support, listed in the About box.
    /// </summary>
    public class TechSupport
    {
        public enum ContactType
        {
            Web,
            Email,
            Phone
        }

        public ContactType contactType;
        public string contact;

        public TechSupport(ContactType type, string contact)
        {
            this.contactType = type;
            this.contact = contact;
        }

        public override string ToString()
        {
            return contactType + ": " + contact;
        }
    }
}
