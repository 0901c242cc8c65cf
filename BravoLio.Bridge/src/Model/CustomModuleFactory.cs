using System;
using System.Collections.Generic;
using System.Linq;
using Common;

namespace BravoLio.Bridge.Model
{
    /// <summary>
    /// The custom modules, loaded once through CommonModuleFactory from the signed plug-ins in the
    /// Modules folder. No module ships, so the registry is empty unless one is installed there.
    /// </summary>
    public static class CustomModuleFactory
    {
        public const string MODULE_FOLDER = "Modules";

        private static IEnumerable<ICustomModule> moduleDefinitions;

        public static IEnumerable<ICustomModule> ModuleDefinitions
        {
            get
            {
                if (moduleDefinitions == null)
                {
                    moduleDefinitions = CommonModuleFactory.InitializeModules<ICustomModule>(MODULE_FOLDER) ?? Enumerable.Empty<ICustomModule>();
                }
                return moduleDefinitions;
            }
        }

        public static ICustomModule GetModuleById(Guid id)
        {
            return ModuleDefinitions.FirstOrDefault(md => md.Id == id);
        }
    }
}
