/*
 * Checks that the game's start loads the shipped config tables through ConfigManager and that its
 * lookups agree with the tables. It also checks that a missing file in the read queue does not
 * stall the reads behind it, that decimals parse the same under a comma-decimal culture, and how
 * setAttributeValue handles array cells and bad cells. Each test that loads calls Game.Fresh and
 * then Game.Start, and only reads ConfigManager.Instance after that.
 */
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Linq;
using NORDEREN;
using UnityEngine;
using Xunit;

namespace ZooWorld.Tests
{
    /// <summary>The shipped config tables, loaded through the config prefab as the start loads them.</summary>
    public class ConfigTests
    {
        [Fact]
        public void TheStartLoadsTheShippedTablesAndTheirLookupsAnswer()
        {
            Game.Fresh();
            Game.Start();

            // An empty error log means every shipped table loaded without a logged problem.
            Assert.Empty(Debug.Errors);
            ConfigManager config = ConfigManager.Instance;
            Assert.True(config.maps.Count >= 3);
            // Each level a map lists must map back to that map's id, so a level listed under two
            // maps fails here.
            foreach (MapData map in config.maps)
                foreach (int level in map.levels)
                    Assert.Equal(map.id, config.getMapByLevel(level));
            // Assert.Same checks that the lookup returns the very SpeciesData that lists the
            // animal, not an equal copy.
            foreach (SpeciesData species in config.species)
                foreach (int animal in species.animalID)
                    Assert.Same(species, config.getSpeciesDataByAnimalID(animal));
            Assert.NotNull(config.getMapData(config.getDiscreteData(Discrete.INIT_MAP)[0]));
            Assert.Equal("Not enough gold", config.getError(1002));
            // An unknown code falls back to a message with the code appended, so 99 gives "unknow
            // error:99".
            Assert.Equal("unknow error:99", config.getError(99));
        }

        [Fact]
        public void AQueuedReadOfAMissingFileDoesNotHoldUpTheReadsAfterIt()
        {
            Game.Fresh();
            Game.Start();
            // The file goes where shipped files are read from, and the finally block deletes it so
            // no later test sees it.
            string shipped = Path.Combine(Application.streamingAssetsPath, "rows.json");
            File.WriteAllText(shipped, "[{\"id\":7,\"name\":\"seven\"}]");
            var rows = new Dictionary<int, BasicData>();
            try
            {
                // This request names a file that does not exist, and it is queued ahead of the
                // real one.
                ConfigManager.Instance.Queue(new ConfigRequest { path = "none.json", map = new Dictionary<int, BasicData>() });
                ConfigManager.Instance.Queue(new ConfigRequest { path = "rows.json", map = rows });
                // If the missing file stalled the queue, rows would still be empty after these ten
                // frames and the lookup below would throw.
                Game.Frames(10);
            }
            finally { File.Delete(shipped); }

            Assert.Equal("seven", rows[7].name);
        }

        [Fact]
        public void OnADeviceWithACommaDecimalLocaleTheTablesDecimalsReadTheSame()
        {
            // CurrentCulture is shared by whatever runs next on this thread, so it is saved here
            // and restored in finally.
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                // de-DE writes 1.5 as "1,5", so a culture-dependent parse of the table's "1.5"
                // would give a different value.
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                Game.Fresh();
                Game.Start();
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }

            Assert.Equal(1.5f, ConfigManager.Instance.getAnimalLvUpData(11001).chargeTime);
        }

        [Fact]
        public void ArrayCellsAreSetOnlyWhenEveryElementIsGiven()
        {
            var map = new MapData();
            map.setAttributeValue("levels", "[1011,1012]");
            Assert.Equal(new[] { 1011, 1012 }, map.levels);

            // The empty middle element rejects the whole cell, so the array set by the previous
            // call stays.
            map.setAttributeValue("levels", "[1,,3]");
            Assert.Equal(new[] { 1011, 1012 }, map.levels);
        }

        [Fact]
        public void ABadCellIsLoggedAndTheFieldKeepsItsValue()
        {
            // Fresh comes first so the count of 3 below covers only these three calls.
            Game.Fresh();
            var species = new SpeciesData { mapID = 101 };

            // The three calls try a non-number, an empty cell and an unknown column, and each
            // should log exactly one error without touching mapID.
            species.setAttributeValue("mapID", "river");
            species.setAttributeValue("mapID", "");
            species.setAttributeValue("noSuchColumn", "1");

            Assert.Equal(101, species.mapID);
            Assert.Equal(3, Debug.Errors.Count);
        }
    }
}
