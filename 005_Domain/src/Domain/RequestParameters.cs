using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace Domain
{
    /// <summary>
    /// The parameters of a request or the values of a response, in order
    /// </summary>
    [DataContract( Namespace = "www.vendor.example" )]
    [KnownType( "GetKnownTypes" )]
    public class RequestParameters
    {
        /// <summary>
        /// Built on the first serializer call and then reused; two first calls at once may each
        /// build it, giving equal lists.
        /// </summary>
        private static Type[] _knownTypes;

        [DataMember]
        public object[] parms;

        public RequestParameters()
        {
            // Empty rather than null, so a default instance holds zero parameters.
            parms = new object[0];
        }

        public RequestParameters( int count )
        {
            parms = new object[count];
        }

        /// <summary>
        /// Sets the parameter at the index; arrays and lists are kept as object arrays,
        /// the plain JSON arrays they are sent as
        /// </summary>
        public void Set( int index, object value )
        {
            parms[index] = ToWireValue( value );
        }

        private static object ToWireValue( object value )
        {
            // Strings stay whole although they enumerate chars, and an object[] is kept as is.
            // Other sequences, nested ones too, become object arrays: a List<int> of 1 and 2
            // becomes object[] { 1, 2 }. Null passes through.
            if ( value is IEnumerable && !( value is string ) && value.GetType() != typeof( object[] ) )
            {
                return ( (IEnumerable)value ).Cast<object>().Select( ToWireValue ).ToArray();
            }
            return value;
        }

        /// <summary>
        /// The classes and enums of the model assemblies, which the server's values can hold
        /// </summary>
        private static IEnumerable<Type> GetKnownTypes()
        {
            if ( _knownTypes == null )
            {
                // These assemblies' types are offered as known types, so an object-typed parameter
                // can carry them.
                var assemblies = new[] { typeof( MesaUtilities.NorleNiaBase ).Assembly, typeof( Models.UserData ).Assembly, typeof( RequestParameters ).Assembly };
                _knownTypes = assemblies.SelectMany( LoadableTypes ).Where( IsModelType ).ToArray();
            }
            return _knownTypes;
        }

        private static IEnumerable<Type> LoadableTypes( Assembly assembly )
        {
            try
            {
                return assembly.GetTypes();
            }
            catch ( ReflectionTypeLoadException e )
            {
                // a type whose base comes from a package that is not loaded (such as Microsoft.Graph) is left out
                return e.Types.Where( t => t != null );
            }
        }

        private static bool IsModelType( Type type )
        {
            try
            {
                // Reading a type's members can still fail when a type it depends on is not loaded.
                return type.IsPublic && IsContractType( type );
            }
            catch ( TypeLoadException )
            {
                return false;
            }
        }

        private static bool IsContractType( Type type )
        {
            if ( type.IsEnum )
            {
                return true;
            }
            // Collections are left out since they go out as object arrays. Only a public
            // parameterless constructor counts.
            return type.IsClass && !type.IsAbstract && !type.ContainsGenericParameters
                   && type.GetConstructor( Type.EmptyTypes ) != null
                   && !typeof( IEnumerable ).IsAssignableFrom( type )
                   && !typeof( Exception ).IsAssignableFrom( type )
                   && !typeof( Attribute ).IsAssignableFrom( type )
                   && !typeof( MarshalByRefObject ).IsAssignableFrom( type )
                   && type.Namespace != null && !type.Namespace.StartsWith( "System" );
        }
    }
}
