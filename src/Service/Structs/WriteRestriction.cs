namespace VALREVEX.Service.Structs
{
	using System;

	using System.Xml.Serialization;

	/// <summary>
	/// Записываемая область памяти.
	/// </summary>
	public struct WriteRestriction
	{
		/// <summary>
		/// Тип объекта.
		/// </summary>
		public UInt32		UnitType;

		/// <summary>
		/// Начальный адрес.
		/// </summary>
		public UInt64		NodeID;

		/// <summary>
		/// Количество записей.
		/// </summary>
		public UInt64		NodeCount;
	}
}
