/*
 * Wraps a predicate on an entity of type T; Check only runs it, so an unset predicate throws when
 * invoked.
 */
using DALTEDOR.Repository.Entities;
using System;

namespace DALTEDOR.Notification
{
	public class NotificationEntityCondition<T> where T : BaseEntity
    {
        public Predicate<T> Predicate { get; set;}

        public NotificationEntityCondition(Predicate<T> predicate)
        {
            Predicate = predicate;
        }

        public bool Check(T entity)
        {
            return Predicate(entity);
        }
    }

}
