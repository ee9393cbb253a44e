/*
 * Delegate types for model events. Most take a sender and then the payload itself, such as the
 * selected object, rather than wrapping it in an EventArgs. CancellableEventHandler,
 * CountryChangedEventHandler and GenericRoutedEventHandler<T> pass argument objects instead.
 */
using IxriNo.DataWarehouse.Models.Enum;
using IxriNo.DataWarehouse.Models.Events;
using IxriNo.DataWarehouse.Models.Storable;
using System;
using System.Collections.Generic;


namespace IxriNo.DataWarehouse.Models {

	public delegate void AddInsuranceEventHandler(object sender, Insurance insurance);

	public delegate void AssignmentChangedEventHandler(object sender, Assignment selectedAssignment);
	
	
	public delegate void CancellableEventHandler(object sender, CancellableEventArgs cancelableEventArgs);
	
	
	public delegate void CountryChangedEventHandler(object sender, CountryChangedEventArgs countryChangedEventArgs);
	
	
	/// <summary>
	/// Passes the exchange factor chosen with the currency as a decimal, alongside the currency.
	/// </summary>
	public delegate void CurrencyChangedEventHandler(object sender, Currency selectedCurrency, decimal selectedCurrencyExchangeFactor);
	
	
	public delegate void DateTimeChangedEventHandler(object sender, DateTime? dateTime);
	
	
	/// <summary>
	/// Unlike the others it has no sender and returns a value: it maps one file name string to
	/// another.
	/// </summary>
	public delegate string FileNamePatternHandler(string fileName);
	
	
	/// <summary>
	/// GenericEventHandler&lt;T&gt; and GenericSelectionChanged&lt;T&gt; have the same signature
	/// but are distinct delegate types, so an instance of one cannot be assigned to the other.
	/// </summary>
	public delegate void GenericEventHandler<T>(object sender, T obj);
	
	
	public delegate void GenericRoutedEventHandler<T>(object sender, RoutedEventArgs<T> eventArgs);
	
	
	public delegate void GenericSelectionChanged<T>(object sender, T obj);
	
	
	/// <summary>
	/// Passes only whether the payment is a prepayment.
	/// </summary>
	public delegate void PaymentChangedEventHandler(object sender, bool isPrepayment);
	
	
	/// <summary>
	/// PersonEditedEventHandler and PersonChangedEventHandler share one signature and differ only
	/// as types.
	/// </summary>
	public delegate void PersonEditedEventHandler(object sender, Person selectedPerson);
	
	
	public delegate void PersonChangedEventHandler(object sender, Person selectedPerson);
	
	
	/// <summary>
	/// Passes the whole indexed dictionary of positions, not one changed position.
	/// </summary>
	public delegate void PositionsChangedEventHandler(object sender, IndexedStorableDictionary<Position> positions);
	
	
	public delegate void PriceGroupChangedEventHandler(object sender, PriceGroup selectedPriceGroup);
	
	
	public delegate void PricePresentationChangedEventHandler(object sender, PricePresentation selectedPricePresentation);
	
	
	public delegate void ProcessVariationChangedEventHandler(object sender, ProcessVariation selectedProcessVariation);

	public delegate void ProjectManagerChangedEventHandler(object sender, Person selectedProjectManager);

	/// <summary>
	/// Passes a List of the selected working days.
	/// </summary>
	public delegate void WorkingDaysChangedEventHandler(object sender, List<WorkingDay> selectedWorkingDays);

	public delegate void TaxChangedEventHandler(object sender, Tax selectedTax);

	
}
