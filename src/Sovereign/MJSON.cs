/*
 * Provides Json.NET serialization in which MJSON types keep only fields marked [GizmoSerialize],
 * whether declared on the type or on any base, private ones included; other types get Json.NET's
 * default members. JSONDeserialize fills an existing object rather than making one, so fields the
 * JSON omits keep their values. Nested MJSON objects are created without running constructors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Sovereign
{
    //base of the objects that are saved as JSON
    [Serializable]
    public class MJSON
    {
    }

    //marks a field that MJSONFunctions saves
    [AttributeUsage(AttributeTargets.Field)]
    public class GizmoSerialize : Attribute
    {
    }

    public static class MJSONFunctions
    {
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new GizmoFields() };

        public static string JSONSerialize(object obj)
        {
            return JsonConvert.SerializeObject(obj, settings);
        }

        public static void JSONDeserialize(object obj, string json)
        {
            JsonConvert.PopulateObject(json, obj, settings);
        }

        //an MJSON object is the JSON object of its [GizmoSerialize] fields, private and inherited ones included
        private class GizmoFields : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                if (!typeof(MJSON).IsAssignableFrom(objectType))
                    return base.GetSerializableMembers(objectType);
                var fields = new List<MemberInfo>();
                // Asking each level for DeclaredOnly fields, down to object, lists every field
                // once and reaches private fields of base types, which GetFields on the derived
                // type would not return; derived fields come first.
                for (Type type = objectType; type != null; type = type.BaseType)
                    fields.AddRange(type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(field => field.IsDefined(typeof(GizmoSerialize))));
                return fields;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                // Without this, a private field that lacks a JSON attribute would be neither read
                // nor written.
                if (member is FieldInfo)
                    property.Readable = property.Writable = true;
                return property;
            }

            //an MJSON object read inside another is made without running its constructors
            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract contract = base.CreateObjectContract(objectType);
                if (typeof(MJSON).IsAssignableFrom(objectType))
                    contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
                return contract;
            }
        }
    }
}
