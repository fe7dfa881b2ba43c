using Microsoft.Practices.Unity;
using System.ComponentModel;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Serialization;

namespace DALTEDOR.SharePoint.Unity
{
	/// <summary>
	/// Класс - оболочка WebPart
	/// </summary>
	public abstract class UnityWebPart : WebPart, IUnityContainerOwner
	{
		/// <summary>
		/// Настройка контейнера
		/// </summary>
		protected abstract void UnityConfiguration();

		/// <summary>
		/// Контейнер для данной оболочки
		/// </summary>
		[XmlIgnore]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IUnityContainer UnityContainer { get; set; }

		/// <summary>
		/// Создает экземпляр объекта контейнера
		/// </summary>
		public UnityWebPart()
			: base()
		{
			UnityConfiguration();
			UnityLocator.BuildUp(this);
		}
	}
}
