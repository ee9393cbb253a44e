namespace CyraRex.Initialize.Model
{
  using System;
  using System.Linq;

  /// <summary>
  /// Marked Serializable so the key data can be saved and loaded with serializers that need this
  /// attribute.
  /// </summary>
  [Serializable]
  public class Key
  {
    /// <summary>
    /// maste rkey from sttage 1 key generation
    /// </summary>
    public string MasterKey { get; set; }

    /// <summary>
    /// installationskey from stage 1
    /// </summary>
    public string InstallationKey { get; set; }

    /// <summary>
    /// online generated key for registration after transmit
    /// </summary>
    public string OnlineRegistrationKey { get; set; }

    /// <summary>
    /// offline registration key by manual entering
    /// </summary>
    public string OfflineRegistrationKey { get; set; }

    /// <summary>
    /// creation date
    /// </summary>
    public DateTime? Created { get; set; }

    /// <summary>
    /// register date / to check if the user uses on lan (if null)
    /// </summary>
    public DateTime? Registered { get; set; }

    /// <summary>
    /// The MacAddress, CpuId, ComputerName and DomainName fields store details about the machine
    /// the key belongs to.
    /// </summary>
    public string MacAddress { get; set; }

    public string CpuId { get; set; }

    public string ComputerName { get; set; }

    public string DomainName { get; set;  }

  }
}
