using Microsoft.SharePoint;
using System.Collections.Generic;

namespace DALTEDOR.Security
{
    /// <summary>
    /// Представляет политику безопасности - список правил, ставящих в соответствие условиям и действиям
    /// </summary>
    public class SecurityPolicy
    {
        private IList<SecurityPolicyRecord> securityPolicyRecords = new List<SecurityPolicyRecord>();

        /// <summary>
        /// Добавляет новое условие и связанное с ним правило
        /// </summary>
        /// <param name="condition">Условие (<see cref="SecurityConditions.ICondition"/> ) как объект, уровень разрешений которого равен уровню запрошенных разрешений (получается наследованием интерфейса <see cref="SecurityConditions.ICondition"/> )</param>
        public SecurityPolicyRecord Condition(SecurityConditions.ICondition condition)
        {
            var record = new SecurityPolicyRecord();
            this.securityPolicyRecords.Add(record);
            return record.Condition(condition);
        }

        /// <summary>
        /// Возвращает системные разрешения для указанного уровня и указанного контекста
        /// </summary>
        /// <param name="permissionLevel">Уровень разрешений как объект принадлежащий <see cref="PermissionLevel"/></param>
        /// <param name="context">Контекст c объектом, представляющий разрешения со значением <see cref="ISecurityPermission"/></param>
        /// <returns>Набор установленных системой разрешений <see cref="SecurityPermissions"/></returns>
        public SecurityPermissions GetPermissions(PermissionLevel permissionLevel, SecurityContext context)
        {
            foreach (var record in this.securityPolicyRecords)
            {
                if (record.PermissionLevel == permissionLevel &&
                    record.Check(context))
                {
                    return record.GetPermissions(context);
                }
            }
            return new SecurityPermissions
                {
                    SecurityPermissionsType = SecurityPermissionsType.Custom
                };
        }

        /// <summary>
        /// Обеспечивает назначение разрешения по умочланию
        /// </summary>
        /// <param name="principalName">Название группы или пользователя</param>
        /// <param name="spRoleType">Тип действия с объектом, которое сопоставляется с разрешением</param>
        public SecurityPolicyRecord Permission(string principalName, SPRoleType spRoleType)
        {
            var record = new SecurityPolicyRecord();
            this.securityPolicyRecords.Add(record);
            return record.Permission(principalName, spRoleType);
        }

        /// <summary>
        /// Обеспечивает назначение разрешения пользовательского типа
        /// </summary>
        /// <param name="principalName">Название группы или пользователя</param>
        /// <param name="roleDefinition">RoleDefinition определяющий пользовательский тип</param>
        public SecurityPolicyRecord Permission(string principalName, SPRoleDefinition roleDefinition)
        {
            var record = new SecurityPolicyRecord();
            this.securityPolicyRecords.Add(record);
            return record.Permission(principalName, roleDefinition);
        }
    }
}
