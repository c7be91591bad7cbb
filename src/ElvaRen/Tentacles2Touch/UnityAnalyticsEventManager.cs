/*
 * Sends custom Unity Analytics events whose parameters are built by reflection. Each event merges
 * the public fields and properties of the shared object stored by SetDefaultPayload with those of
 * the given payload into one reused dictionary. That dictionary is then passed to
 * Analytics.CustomEvent, and any result other than Ok is logged.
 */
using System;
using UnityEngine;
using System.Reflection;
using System.Collections.Generic;
using JsonFx.Json;
using UnityEngine.Analytics;

namespace ElvaRen.Tentacles2Touch
{
    public class UnityAnalyticsEventManager
    {
        T2Telemetry.DataSentWithEachEvent _dataForEachEvent;
        Dictionary<string, object> _dict = new Dictionary<string, object>();

        public void Event(string ev, object payloadObject)
        {
            // The dictionary is reused, so clearing it keeps the previous event's keys out of this
            // one.
            _dict.Clear();

            AddPayloadFromObject(_dataForEachEvent, ref _dict);
            AddPayloadFromObject(payloadObject, ref _dict);

            AnalyticsResult res = Analytics.CustomEvent(ev, _dict);
            if (res != AnalyticsResult.Ok)
            {
                Debug.Log("Analytics failed: " + res);
            }
        }

        public static void AddPayloadFromObject(object payloadObject, ref Dictionary<string, object> dict)
        {
            // A null payloadObject throws here.
            Type type = payloadObject.GetType();
            // Only public instance members are read, so static and non-public ones never reach the
            // event; each value goes under the member's name, for example a field Level holding 3
            // becomes key "Level" with value 3.
            MemberInfo[] members = type.FindMembers(MemberTypes.Field | MemberTypes.Property, BindingFlags.Public | BindingFlags.Instance, null, null);

            foreach (var item in members)
            {
                object value = null;
                bool skip = false;

                if (item.MemberType == MemberTypes.Property)
                {
                    PropertyInfo prop = (PropertyInfo)item;
                    value = prop.GetValue(payloadObject, null);
                }
                else if (item.MemberType == MemberTypes.Field)
                {
                    FieldInfo field = (FieldInfo)item;
                    value = field.GetValue(payloadObject);
                }
                else
                {
                    skip = true;
                }

                if (!skip)
                {
                    // A payload member with the same name as a shared field replaces its value.
                    dict[item.Name] = value;
                }
            }
        }

        internal void SetDefaultPayload(T2Telemetry.DataSentWithEachEvent dataForEachEvent)
        {
            _dataForEachEvent = dataForEachEvent;
        }
    }
}
