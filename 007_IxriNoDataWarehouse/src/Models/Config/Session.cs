/*
 * Serializable session record holding an id, a configuration id, a PersonUser and optional
 * timestamps.
 */
using System;
using System.Diagnostics.Contracts;
using IxriNo.DataWarehouse.Models.Config;
using IxriNo.DataWarehouse.Models.Storable;


namespace IxriNo.DataWarehouse.Models.Config
{
  [Serializable()]
  public class Session
  {
    public int Id { get; set; }

    public string ConfigurationId { get; set; }

    /// <summary>
    /// Marked NonSerialized, so a binary-serialized session comes back with User null.
    /// </summary>
    [NonSerialized()]
    private PersonUser _user;

    public PersonUser User
    {
      get { return _user; }
      set { _user = value; }
    }

    public DateTime? Created { get; set; }

    public DateTime? Changed { get; set; }

    public DateTime? Closed { get; set; }

    public DateTime? Expired { get; set; }
  }
}
