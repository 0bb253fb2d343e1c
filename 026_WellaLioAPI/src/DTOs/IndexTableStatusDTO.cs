/*
 * Carries two block counts for an index table status in JSON and converts them to and from the
 * IndexTableStatus model; both counts are required when deserializing.
 */
using Newtonsoft.Json;

namespace WellaLio.API.DTOs;

[JsonObject(MemberSerialization = MemberSerialization.OptIn)]
public sealed class IndexTableStatusDTO
{
	public IndexTableStatusDTO()
	{
	}

	public IndexTableStatusDTO(IIndexTableStatus model)
	{
		// A null model is rejected before either count is read.
		if (model == null) throw new ArgumentNullException(nameof(model));

		IndexTableBlocksCount = model.IndexTableBlocksCount;
		StorageBlocksCount = model.StorageBlocksCount;
	}

	[JsonProperty(Required = Required.Always)]
	public uint IndexTableBlocksCount
	{
		get;
		set;
	}

	[JsonProperty(Required = Required.Always)]
	public uint StorageBlocksCount
	{
		get;
		set;
	}

	public IndexTableStatus ToIndexTableStatus()
	{
		return new IndexTableStatus(IndexTableBlocksCount, StorageBlocksCount);
	}
}
