/*
 * Defines a customer contact record of settable string fields, and a list wrapper whose instances
 * all append records into one static collection.
 */
using System.Collections.Generic;

namespace CyreRel
{
    public class CasualCustomer
    {
        public string Id { get; set; }
        private static IEnumerable<CasualCustomer> ICasualCustomer;
        public string Email { get; set; }
        public string CompanyName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Phone { get; set; }
        public string Details { get; set; }

        /// <summary>
        /// Returns the Id property as is, so it is null until Id is set.
        /// </summary>
        public string GetId()
        {
            return Id;
        }
    }

    public class CasualCustomersList 
    {
        public CasualCustomersList()
        {
            
        }

     /// <summary>
     /// Static, so every CasualCustomersList instance adds to one shared list; duplicates and null
     /// are not checked.
     /// </summary>
     public static List<CasualCustomer> CasualCustomers = new List<CasualCustomer>();

      /// <summary>
      /// The record is stored by reference, so later changes to its properties show in the shared
      /// list.
      /// </summary>
      public void AddUser(CasualCustomer user){
          CasualCustomers.Add(user);
      }
    }

}
