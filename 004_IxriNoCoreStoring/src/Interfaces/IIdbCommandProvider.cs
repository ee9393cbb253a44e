/*
 * Contract whose single method, CreateCommand, returns an IDbCommand.
 */
using System.Data;
using IxriNo.Core.Storing.Models;

namespace IxriNo.Core.Storing.Interfaces {
    public interface IIDbCommandProvider {
        IDbCommand CreateCommand();
    }
}
