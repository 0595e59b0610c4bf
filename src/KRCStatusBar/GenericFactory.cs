using System;
using System.Text;
using System.Reflection;

namespace BelneVel.KRCStatusBar
{
    /// <summary>
    /// Creates classes of types 
    /// - IPanelContentsProvider
    /// </summary>
    internal sealed class GenericFactory
    {
        static GenericFactory() 
        {
        }

        private GenericFactory()
        {
        }

        const string COMMA_DELIMITER = ",";

        /// <summary>
        /// Splits "Type, Assembly[, Version, Culture, PublicKeyToken]": the first part is the type,
        /// the rest rejoined with commas forms the assembly name. Two to five parts are accepted,
        /// otherwise ArgumentException.
        /// </summary>
        private static void SplitType(
            string fullType, out string typeName, out string assemblyName)
        {
            // Assume the string passed is separated by COMMA_DELIMITER
            // and the string[1] is the assembly name

            string[] typeString = fullType.Split(COMMA_DELIMITER.ToCharArray());

            if ((typeString.Length < 2) || (typeString.Length > 5))
            {
                throw new ArgumentException(String.Format(
                    "BadTypeArgumentInFactory {0}", "fullType"));
            }

            typeName = typeString[0].Trim();

            StringBuilder assemblyNameBuilder = new StringBuilder(fullType.Length);

            for (int i = 1; i < typeString.Length; i++)
            {
                assemblyNameBuilder.Append(typeString[i].Trim());
                if (i < typeString.Length - 1)
                {
                    assemblyNameBuilder.Append(COMMA_DELIMITER);
                }
            }

            assemblyName = assemblyNameBuilder.ToString();
        }

        /// <summary>
        /// <para>
        /// Create a new instance of the type specified. </para>
        /// </summary>
        /// <param name="fullTypeName">Type name specified comma delimited. 
        /// For example: 
        /// Namespace.Classname, Milestone3.StandardLib
        /// The assembly name should be specified either as 
        /// Milestone3.StandardLib or Milestone3.StandardLib,version = 3.0.0.0, culture=neutral, PublicKeyToken=22BC8C0E51A5F06A9.
        /// . </param>
        /// <returns>Returns new instance of the type.</returns>
        public static object Create(string fullTypeName)
        {
            string typeName, assemblyName;      
            GenericFactory.SplitType(fullTypeName, out typeName, out assemblyName);

            return Create(assemblyName, typeName, null);

        }


        /// <summary>
        /// Create a new instance of the type specified.
        /// </summary>
        /// <param name="assemblyName">Assembly name. For example: Milestone3.StandardLib</param>
        /// <param name="typeName">Namespace + class. For example: 
        /// Namespace.Classname</param>
        /// <returns>Returns new instance of the type.</returns>
        public static object Create(string assemblyName, string typeName) 
        {
            // The two parts are rejoined and split again so the same count check and trimming
            // apply.
            string actualAssemblyName, actualTypeName;
            GenericFactory.SplitType(
                typeName + COMMA_DELIMITER + assemblyName, 
                out actualTypeName, out actualAssemblyName);


            return Create(actualAssemblyName, actualTypeName, null);
        }

        /// <summary>
        /// Create a new instance of the type specified.
        /// </summary>
        /// <param name="assemblyName">Assembly name. For example: Milestone3.StandardLib</param>
        /// <param name="typeName">Namespace + class. For example: 
        /// Namespace.Classname</param>
        /// <param name="constructorArguments">Arguments to be passed to the constructor.</param>
        /// <returns>Returns new instance of the type.</returns>
        public static object Create(string assemblyName, string typeName, object[] constructorArguments) 
        {
            //Load assembly
            Assembly assembly = null;

            //Load the type
            Type type = null;

            // Load and creation failures are both wrapped as TypeLoadException with the names
            // attached, the original kept as inner exception.
            try
            {
                assembly = Assembly.Load(assemblyName.Trim());
            }
            catch (Exception e)
            {
                throw new TypeLoadException("CantLoadAssembly " + 
                    assemblyName + ", " + typeName, e);
            }
        
            try
            {            
                // Throws if the type is absent, with case-sensitive lookup; a null argument array
                // uses the parameterless constructor.
                type = assembly.GetType(typeName.Trim(), true, false);
                if (constructorArguments != null)
                    return Activator.CreateInstance(type, constructorArguments);
                else                    
                    return Activator.CreateInstance(type);
            }
            catch (Exception e) 
            {
                throw new TypeLoadException(String.Format(
                    "CantCreateInstanceUsingActivate {0}, {1}", assemblyName, typeName), e);
            }
        }

    }
}
