/*
 * Postal address fields: the street, city, zipcode and addition lines are plain strings, while
 * Assignment and Country are held as storable model objects rather than as text.
 */
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Storable;


namespace IxriNo.DataWarehouse.Interfaces {
	
	
	public interface IPostalAddress {
		
		
		string Street { get; set; }
		
		
		string City { get; set; }
		
		
		string Zipcode { get; set; }
		
		
		Assignment Assignment { get; set; }
		
		
		Country Country { get; set; }
		
		
		string AddressAddition { get; set; }
		
		
		string AddressAddition2 { get; set; }
		
		
		string AddressAddition3 { get; set; }
		
		
	}
	
	
}
