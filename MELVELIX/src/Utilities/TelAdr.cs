/*
 * Plain data holder for a contact entry: title and name parts, street and zip/city, info,
 * homepage, type, company, and the PhoneG/PhoneP and EmailG/EmailP fields.
 */
namespace MELVELIX.Utilities
{
    public class TelAdr
    {
        public string Title { get; set; }
        public string Name { get; set; }
        public string FirstName { get; set; }

        public string Street { get; set; }
        public string ZipCity { get; set; }

        public string Info { get; set; }
        public string Homepage { get; set; }
        public string Type { get; set; }

        public string Firma { get; set; }

        public string PhoneG { get; set; }
        public string PhoneP { get; set; }
        public string EmailG { get; set; }
        public string EmailP { get; set; }
    }
}
