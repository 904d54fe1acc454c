using System;
using System.Collections.Generic;
using Ixnovio.Common;
using Ixnovio.Communication.Protobuf;
using Xunit;

namespace Ixnovio.Tests
{
    public class ProtobufSerializerTests
    {
        [Fact]
        public void ParcelResponseWithMapsRoundTripsFieldByField()
        {
            var building = new ParcelBuildingProto
            {
                ParcelBuildingType = 3,
                Rotation = 0,
                LotId = 42,
                BuildingLevel = 2,
                LevelStartAt = new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc),
                BuildingHp = new Dictionary<uint, uint> { { 1, 100 }, { 2, 250 } },
                StorageItems = new Dictionary<uint, List<ResourceProto>>
                {
                    { 1, new List<ResourceProto> { new ResourceProto { ResourceType = 1, ResourceValue = 30 } } }
                },
                DefenseUnitsGenerationTimeSpans = new Dictionary<uint, List<TimeSpan>> { { 2, new List<TimeSpan> { TimeSpan.FromSeconds(5), TimeSpan.FromMinutes(1) } } },
                DefenseDamageFrequency = new Dictionary<uint, TimeSpan> { { 1, TimeSpan.FromSeconds(2) } },
                DefenseTargetRange = new Dictionary<uint, double> { { 1, 4.5 }, { 2, 6.25 } },
                BuildingId = "b-1",
                CanAttackUnitTypes = new List<uint> { 1, 4 }
            };
            var response = new ParcelRetrieveProtoResponse { Success = true, CorrelationId = "c", ParcelBuildings = { building } };

            var read = ProtobufSerializer.Deserialize<ParcelRetrieveProtoResponse>(ProtobufSerializer.Serialize(response));

            Assert.True(read.Success);
            Assert.Equal("c", read.CorrelationId);
            var back = Assert.Single(read.ParcelBuildings);
            Assert.Equal(3u, back.ParcelBuildingType);
            Assert.Equal(0u, back.Rotation);
            Assert.Equal(42u, back.LotId);
            Assert.Equal(2u, back.BuildingLevel);
            Assert.Equal(building.LevelStartAt, back.LevelStartAt.ToUniversalTime());
            Assert.Equal(building.BuildingHp, back.BuildingHp);
            var stored = Assert.Single(back.StorageItems[1]);
            Assert.Equal(1u, stored.ResourceType);
            Assert.Equal(30, stored.ResourceValue);
            Assert.Equal(building.DefenseUnitsGenerationTimeSpans[2], back.DefenseUnitsGenerationTimeSpans[2]);
            Assert.Equal(building.DefenseDamageFrequency, back.DefenseDamageFrequency);
            Assert.Equal(building.DefenseTargetRange, back.DefenseTargetRange);
            Assert.Equal("b-1", back.BuildingId);
            Assert.Equal(building.CanAttackUnitTypes, back.CanAttackUnitTypes);
        }

        [Fact]
        public void MapEntryReadsEveryFieldInAnyOrderAndSkipsUnknownOnes()
        {
            // ParcelBuildingProto { BuildingHp = { 7: 200 } } as another writer may send it: the
            // entry holds its value (field 2) before its key (field 1), then an unknown field 9.
            byte[] entry = { 0x10, 0xC8, 0x01, 0x08, 0x07, 0x48, 0x05 };
            var building = new List<byte> { 0x42, (byte)entry.Length };
            building.AddRange(entry);
            var message = new List<byte> { 0x2A, (byte)building.Count };
            message.AddRange(building);

            var read = ProtobufSerializer.Deserialize<ParcelRetrieveProtoResponse>(message.ToArray());

            Assert.Equal(new Dictionary<uint, uint> { { 7, 200 } }, Assert.Single(read.ParcelBuildings).BuildingHp);
        }
    }
}
