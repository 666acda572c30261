/*
 * Collection contract that exposes the System.Type of the assets it holds.
 */
using System;

namespace elbeRo.Database
{
	public interface IGenericCollection
	{
		Type AssetType { get; }
	}
}
