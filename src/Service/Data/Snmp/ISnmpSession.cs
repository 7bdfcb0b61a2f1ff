/*
 * Declares a disposable SNMP session that reads variables through Get or Walk and writes them
 * through Set, each with an optional context that defaults to null.
 */
using System;
using System.Collections.Generic;
using Lextm.SharpSnmpLib;

namespace VALREVEX.Service.Data.Snmp
{
    public interface ISnmpSession : IDisposable
    {
        void Open();

        DateTime Startup { get; }
        IList<Variable> Get(IList<Variable> datapoints, OctetString context = null);
        /// <summary>
        /// Walk returns nothing and instead fills the caller's dictionary, whose lists of variables
        /// are keyed by object identifier.
        /// </summary>
        void Walk(IDictionary<ObjectIdentifier, IList<Variable>> result, OctetString context = null);
        void Set(IList<Variable> datapoints, OctetString context = null);
    }
}
