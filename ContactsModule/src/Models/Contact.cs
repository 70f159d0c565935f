/*
 * Holds one contact's fields and its list of history entries. It offers a copy constructor and a
 * name check that the editing view model uses for both error display and save enabling.
 */
using System;
using System.Collections.Generic;
using TortaliaSoftware.NetDataAccessLayer.Attributes;

namespace TortaliaSoftware.ContactsModule.Models
{
    public class Contact
    {
        public int ContactId { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }

        /// <summary>
        /// Marks History as child records keyed by ContactId for the data helper's WithChildren
        /// operations.
        /// </summary>
        [ChildObject("ContactId")]
        public List<ContactHistory> History { get; set; }

        public Contact()
        {
            // History starts non-null, which the repositories and editors rely on when they
            // iterate it.
            History = new List<ContactHistory>();
        }

        public Contact(Contact other)
        {
            ContactId = other.ContactId;
            Name = other.Name;
            Address = other.Address;
            City = other.City;
            State = other.State;
            PostalCode = other.PostalCode;
            Country = other.Country;
            Email = other.Email;
            Phone = other.Phone;

            // A new list holding the same ContactHistory objects: adding or removing entries on
            // the copy leaves the original's list alone, but edits to an entry are visible through
            // both.
            History = new List<ContactHistory>(other.History);
        }

        /// <summary>
        /// Item1 is false only for a null or empty name; a name of spaces passes. Item2 holds the
        /// message only when Item1 is false.
        /// </summary>
        public Tuple<bool/*isValid*/, string/*errorMessage*/> ValidateName()
        {
            if (String.IsNullOrEmpty(Name))
            {
                return new Tuple<bool, string>(false, "Name is required");
            }

            // no validation errors
            return new Tuple<bool, string>(true, null);
        }
    }
}
