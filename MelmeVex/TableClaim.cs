/*
 * Copies a claim record's fields into a packet, taking either a table row or module data, and adds
 * closing details only for closed claims.
 */
using System;
using Library;
using DataNetModule;

namespace MelmeVex
{
    public class TableClaim
    {
        /// <summary>
        /// Converts the row with ModuleData.FromTable and hands it to the other overload.
        /// </summary>
        public static void Pull(Packet p, Library.TableBasic t)
        {
            Pull(p, ModuleData.FromTable(t));
        }

        public static void Pull(Packet p, DataNetModule.ModuleData d)
        {
            p["ClaimIdentity"] = (Int64)d.GetField("ClaimIdentity");
            p["ClaimNumber"] = (string)d.GetField("ClaimNumber");
            p["DateOpened"] = (DateTime)d.GetField("DateOpened");
            p["OpenedBy"] = (string)d.GetField("OpenedBy");

            // Open claims get only IsClosed set to false, so readers must check IsClosed before
            // reading DateClosed, ClosedBy or ClosedReason.
            if ((bool)d.GetFieldAs("IsClosed", typeof(bool)))
            {
                p["IsClosed"] = true;
                p["DateClosed"] = (DateTime)d.GetField("DateClosed");
                p["ClosedBy"] = (string)d.GetField("ClosedBy");
                p["ClosedReason"] = (string)d.GetField("ClosedReason");
            }
            else
            {
                p["IsClosed"] = false;
            }
        }
    }
}
