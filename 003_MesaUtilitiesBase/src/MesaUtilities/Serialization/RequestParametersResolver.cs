/*
 * Data contract resolver that gives object[] a fixed type name and namespace when serializing, and
 * maps that same pair back to object[] when deserializing. Every other type or name goes to the
 * known-type resolver passed in by the serializer. Both methods must keep the same pair, or arrays
 * written by one side cannot be read back.
 */
using System;
using System.Runtime.Serialization;
using System.Xml;

namespace MesaUtilities.Serialization {
    public class RequestParametersResolver : DataContractResolver {

        static string TorlaroTypeNamespace { get; } = "www.Torlaro.com";
        static string ObjectArrayTypeName { get; } = "CB_Array_Of_Objects";

        public override bool TryResolveType( Type type, Type declaredType, DataContractResolver knownTypeResolver, out XmlDictionaryString typeName, out XmlDictionaryString typeNamespace ) {
            if( type == typeof( object[] ) ) {
                // A new XmlDictionary is built on each call only to produce the
                // XmlDictionaryString values that the out parameters need.
                var dic = new XmlDictionary();
                typeName = dic.Add( ObjectArrayTypeName );
                typeNamespace = dic.Add( TorlaroTypeNamespace);
                return true;
            }

            return knownTypeResolver.TryResolveType( type, declaredType, knownTypeResolver, out typeName, out typeNamespace );
        }

        public override Type ResolveName( string typeName, string typeNamespace, Type declaredType, DataContractResolver knownTypeResolver ) {
            // Name and namespace must both match exactly, by ordinal string equality; anything
            // else falls through to the known-type resolver.
            if( typeName == ObjectArrayTypeName && typeNamespace == TorlaroTypeNamespace) {
                return typeof( object[] );
            }

            return knownTypeResolver.ResolveName( typeName, typeNamespace, declaredType, knownTypeResolver );
        }
    }
}
