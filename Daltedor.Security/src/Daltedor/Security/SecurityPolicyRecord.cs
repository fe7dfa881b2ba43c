using Microsoft.SharePoint;
using System.Collections.Generic;
using System.Linq;

namespace DALTEDOR.Security
{
    /// <summary>
    /// Описывает запись в SecurityPolicy
    /// </summary>
    public class SecurityPolicyRecord
    {
        private IList<SecurityConditions.ICondition> conditions = new List<SecurityConditions.ICondition>();
        private IList<ISecurityPermission> permissions = new List<ISecurityPermission>();
        private SecurityPermissionsType securityPermissionsType = SecurityPermissionsType.Custom;

        /// <summary>
        /// Возвращает уровень доступа для передаваемых параметров
        /// </summary>
        public PermissionLevel PermissionLevel
        {
            get
            {
                return this.conditions.Max(condition => condition.PermissionLevel);
            }
        }

        /// <summary>
        /// Обеспечивает назначение условия
        /// </summary>
        /// <param name="condition"></param>
        public SecurityPolicyRecord Condition(SecurityConditions.ICondition condition)
        {
            this.conditions.Add(condition);
            return this;
        }

        /// <summary>
        /// Обеспечивает проверку
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public bool Check(SecurityContext context)
        {
            foreach (var condition in this.conditions)
            {
                if (!condition.Check(context))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Обеспечивает назначение разрешения по умочланию
        /// </summary>
        /// <param name="principalName">Название группы или пользователя</param>
        /// <param name="spRoleType">Тип действия с объектом, которое сопоставляется с разрешением</param>
        public SecurityPolicyRecord Permission(string principalName, SPRoleType spRoleType)
        {
            this.permissions.Add(new SecurityPermission
                {
                    PrincipalName = principalName,
                    SPRoleType = spRoleType
                });
            return this;
        }

        /// <summary>
        /// Обеспечивает назначение разрешения пользовательского типа
        /// </summary>
        /// <param name="principalName">Название группы или пользователя</param>
        /// <param name="roleDefinition">RoleDefinition определяющий пользовательский тип</param>
        public SecurityPolicyRecord Permission(string principalName, SPRoleDefinition roleDefinition)
        {
            this.permissions.Add(new SecurityPermission
            {
                PrincipalName = principalName,
                SPRoleDefinition = roleDefinition
            });
            return this;
        }

        /// <summary>
        /// Обеспечивает назначение разрешения по умолчанию для множества групп и/или пользователей
        /// </summary>
        /// <param name="principalNameCollection">Коллекция названия групп и/или пользователей</param>
        /// <param name="spRoleType">Тип действия с объектом, которое сопоставляется с разрешением</param>
        public SecurityPolicyRecord Permission(string[] principalNameCollection, SPRoleType spRoleType)
        {
            foreach(var principalName in principalNameCollection)
                this.permissions.Add(new SecurityPermission
                {
                    PrincipalName = principalName,
                    SPRoleType = spRoleType
                });
            return this;
        }

        /// <summary>
        /// Обеспечивает назначение разрешения пользовательского типа для множества групп и/или пользователей
        /// </summary>
        /// <param name="principalNameCollection">Коллекция названия групп и/или пользователей</param>
        /// <param name="roleDefinition">RoleDefinition определяющий пользовательский тип</param>
        public SecurityPolicyRecord Permission(string[] principalNameCollection, SPRoleDefinition roleDefinition)
        {
            foreach (var principalName in principalNameCollection)
                this.permissions.Add(new SecurityPermission
                {
                    PrincipalName = principalName,
                    SPRoleDefinition = roleDefinition
                });
            return this;
        }

        /// <summary>
        /// Обеспечивает назначение динамического разрешения по умолчанию
        /// </summary>
        /// <param name="principalNameFunc">Функция, возвращающая название группы или пользователя по SecurityContext</param>
        /// <param name="spRoleType">Тип действия с объектом, которое сопоставляется с разрешением</param>
        public SecurityPolicyRecord DynamicPermission(System.Func<SecurityContext, string> principalNameFunc, SPRoleType spRoleType)
        {
            this.permissions.Add(new SecurityDynamicPermission
            {
                PrincipalNameFunc = principalNameFunc,
                SPRoleType = spRoleType
            });
            return this;
        }

        /// <summary>
        /// Обеспечивает назначение динамического разрешения пользовательского типа
        /// </summary>
        /// <param name="principalNameFunc">Функция, возвращающая название группы или пользователя по SecurityContext</param>
        /// <param name="roleDefinition">RoleDefinition определяющий пользовательский тип</param>
        public SecurityPolicyRecord DynamicPermission(System.Func<SecurityContext, string> principalNameFunc, SPRoleDefinition roleDefinition)
        {
            this.permissions.Add(new SecurityDynamicPermission
            {
                PrincipalNameFunc = principalNameFunc,
                SPRoleDefinition = roleDefinition
            });
            return this;
        }

        /// <summary>
        /// Обеспечивает назначение динамического разрешения по умолчанию для множества групп и/или пользователей
        /// </summary>
        /// <param name="principalNameCollectionFunc">Функция, возвращающая массив группы и/или пользователей по SecurityContext</param>
        /// <param name="spRoleType">Тип действия с объектом, которое сопоставляется с разрешением</param>
        public SecurityPolicyRecord DynamicPermission(System.Func<SecurityContext, string[]> principalNameCollectionFunc, SPRoleType spRoleType)
        {
            this.permissions.Add(new SecurityDynamicPermission
            {
                MultiPrincipalNameFunc = principalNameCollectionFunc,
                SPRoleType = spRoleType
            });
            return this;
        }

        /// <summary>
        /// Обеспечивает назначение динамического разрешения пользовательского типа для множества групп и/или пользователей
        /// </summary>
        /// <param name="principalNameCollectionFunc">Функция, возвращающая массив групп и/или пользователей по SecurityContext</param>
        /// <param name="roleDefinition">RoleDefinition определяющий пользовательский тип</param>
        public SecurityPolicyRecord DynamicPermission(System.Func<SecurityContext, string[]> principalNameCollectionFunc, SPRoleDefinition roleDefinition)
        {
            this.permissions.Add(new SecurityDynamicPermission
            {
                MultiPrincipalNameFunc = principalNameCollectionFunc,
                SPRoleDefinition = roleDefinition
            });
            return this;
        }

        /// <summary>
        /// Обеспечивает назначение динамического разрешения по умолчанию
        /// </summary>
        /// <param name="principalFunc">Функция, возвращающая SPFieldUserValue по SecurityContext</param>
        /// <param name="spRoleType">Тип действия с объектом, которое сопоставляется с разрешением</param>
        public SecurityPolicyRecord DynamicUserValuePermission(System.Func<SecurityContext, SPFieldUserValue> principalFunc, SPRoleType spRoleType)
        {
            this.permissions.Add(new SecurityDynamicSPUserValuePermission
            {
                PrincipalFunc = principalFunc,
                SPRoleType = spRoleType
            });
            return this;
        }

        /// <summary>
        /// Обеспечивает назначение динамического разрешения пользовательского типа
        /// </summary>
        /// <param name="principalFunc">Функция, возвращающая SPFieldUserValue по SecurityContext</param>
        /// <param name="roleDefinition">RoleDefinition определяющий пользовательский тип</param>
        public SecurityPolicyRecord DynamicUserValuePermission(System.Func<SecurityContext, SPFieldUserValue> principalFunc, SPRoleDefinition roleDefinition)
        {
            this.permissions.Add(new SecurityDynamicSPUserValuePermission
            {
                PrincipalFunc = principalFunc,
                SPRoleDefinition = roleDefinition
            });
            return this;
        }


        /// <summary>
        /// Обеспечивает назначение динамического разрешения пользовательского типа для множести групп и/или пользователей
        /// </summary>
        /// <param name="principalCollectionFunc">Функция, возвращающая массив SPFieldUserValue по SecurityContext</param>
        /// <param name="roleDefinition">RoleDefinition определяющий пользовательский тип</param>
        public SecurityPolicyRecord DynamicUserValuesPermission(System.Func<SecurityContext, SPFieldUserValue[]> principalCollectionFunc, SPRoleDefinition roleDefinition)
        {
            this.permissions.Add(new SecurityDynamicSPUserValuePermission
            {
                MultiPrincipalFunc = principalCollectionFunc,
                SPRoleDefinition = roleDefinition
            });
            return this;
        }

        /// <summary>
        /// Обеспечивает назначение динамического разрешения по умолчанию для множества групп и/или пользователей
        /// </summary>
        /// <param name="principalCollectionFunc">Функция, возвращающая массив SPFieldUserValue по SecurityContext</param>
        /// <param name="spRoleType">Тип действия с объектом, которое сопоставляется с разрешением</param>
        public SecurityPolicyRecord DynamicUserValuesPermission(System.Func<SecurityContext, SPFieldUserValue[]> principalCollectionFunc, SPRoleType spRoleType)
        {
            this.permissions.Add(new SecurityDynamicSPUserValuePermission
            {
                MultiPrincipalFunc = principalCollectionFunc,
                SPRoleType = spRoleType
            });
            return this;
        }

        /// <summary>
        /// Обеспечивает назначение динамического разрешения пользовательского типа
        /// </summary>
        /// <param name="principalFunc">Функция, возвращающая SPUser по SecurityContext</param>
        /// <param name="roleDefinition">RoleDefinition определяющий пользовательский тип</param>
        public SecurityPolicyRecord DynamicUserPermission(System.Func<SecurityContext, SPUser> principalFunc, SPRoleDefinition roleDefinition)
        {
            this.permissions.Add(new SecurityDynamicSPUserPermission
            {
                PrincipalFunc = principalFunc,
                SPRoleDefinition = roleDefinition
            });
            return this;
        }

        /// <summary>
        /// Обеспечивает назначение динамического разрешения по умолчанию
        /// </summary>
        /// <param name="principalFunc">Функция, возвращающая SPUser по SecurityContext</param>
        /// <param name="spRoleType">Тип действия с объектом, которое сопоставляется с разрешением</param>
        public SecurityPolicyRecord DynamicUserPermission(System.Func<SecurityContext, SPUser> principalFunc, SPRoleType spRoleType)
        {
            this.permissions.Add(new SecurityDynamicSPUserPermission
            {
                PrincipalFunc = principalFunc,
                SPRoleType = spRoleType
            });
            return this;
        }

        /// <summary>
        /// Обеспечивает назначение динамического разрешения пользовательского типа для множества пользователей
        /// </summary>
        /// <param name="multiPrincipalFunc">Функция, возвращающая массив SPUser по SecurityContext</param>
        /// <param name="roleDefinition">RoleDefinition определяющий пользовательский тип</param>
        public SecurityPolicyRecord DynamicUsersPermission(System.Func<SecurityContext, SPUser[]> multiPrincipalFunc, SPRoleDefinition roleDefinition)
        {
            this.permissions.Add(new SecurityDynamicSPUserPermission
            {
                MultiPrincipalFunc = multiPrincipalFunc,
                SPRoleDefinition = roleDefinition
            });
            return this;
        }

        /// <summary>
        /// Обеспечивает назначение динамического разрешения по умолчанию для множества пользователей
        /// </summary>
        /// <param name="multiPrincipalFunc">Функция, возвращающая массив SPUser по SecurityContext</param>
        /// <param name="spRoleType">Тип действия с объектом, которое сопоставляется с разрешением</param>
        public SecurityPolicyRecord DynamicUsersPermission(System.Func<SecurityContext, SPUser[]> multiPrincipalFunc, SPRoleType spRoleType)
        {
            this.permissions.Add(new SecurityDynamicSPUserPermission
            {
                MultiPrincipalFunc = multiPrincipalFunc,
                SPRoleType = spRoleType
            });
            return this;
        }

        /// <summary>
        /// Обеспечивает назначение динамического разрешения пользовательского типа для множества групп и/или пользователей
        /// </summary>
        /// <param name="principalFunc">Функция, возвращающая SPFieldUserValueCollection по SecurityContext</param>
        /// <param name="roleDefinition">RoleDefinition определяющий пользовательский тип</param>
        public SecurityPolicyRecord DynamicUserValueCollectionPermission(System.Func<SecurityContext, SPFieldUserValueCollection> principalFunc, SPRoleDefinition roleDefinition)
        {
            this.permissions.Add(new SecurityDynamicSPUserValueCollectionPermission
            {
                PrincipalFunc = principalFunc,
                SPRoleDefinition = roleDefinition
            });
            return this;
        }

        /// <summary>
        /// Обеспечивает назначение динамического разрешения по умолчанию для множества групп и/или пользователей
        /// </summary>
        /// <param name="principalFunc">Функция, возвращающая SPFieldUserValueCollection по SecurityContext</param>
        /// <param name="spRoleType">Тип действия с объектом, которое сопоставляется с разрешением</param>
        public SecurityPolicyRecord DynamicUserValueCollectionPermission(System.Func<SecurityContext, SPFieldUserValueCollection> principalFunc, SPRoleType spRoleType)
        {
            this.permissions.Add(new SecurityDynamicSPUserValueCollectionPermission
            {
                PrincipalFunc = principalFunc,
                SPRoleType = spRoleType
            });
            return this;
        }

        /// <summary>
        /// Возвращает разрешения и их тип
        /// </summary>
        /// <param name="context">Контект</param>
        public SecurityPermissions GetPermissions(SecurityContext context)
        {
            var securityPermissions = new SecurityPermissions();
            securityPermissions.SecurityPermissionsType = this.securityPermissionsType;
            foreach (var permission in this.permissions)
            {
                var permissions = permission.GetPermissions(context);
                if(permissions != null && permissions.Length > 0) securityPermissions.Add(permissions);
            }
            return securityPermissions;
        }

        /// <summary>
        /// Обеспечивает переход на специфичные для данной группы разрешения
        /// </summary> 
        public void CustomPermissions()
        {
            this.securityPermissionsType = SecurityPermissionsType.Custom;
        }

        /// <summary>
        /// Обеспечивает переход на унаследованные разрешения
        /// </summary>
        public void InheritPermissions()
        {
            this.securityPermissionsType = SecurityPermissionsType.Inherited;
        }
    }
}
