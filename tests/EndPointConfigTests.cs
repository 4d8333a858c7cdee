/*
 * Exercises EndPointConfig through its public members as a host would, with each test starting
 * from a new instance. The assertions pin down the expected behavior: blank tokens are refused,
 * properties need registration first, runtime types come in a fixed order, and configs save, list,
 * rename and remove through the Configs collection.
 */
using GarleNia.ApplicationServices;
using GarleNia.Model.Environments.Configs;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace GarleNia.Tests
{
    /// <summary>
    /// Pruebas de cada trabajo de EndPointConfig, usado como lo usa un host.
    /// </summary>
    public class EndPointConfigTests
    {
        [Fact]
        public void RegisterToken_RegistersWithTrimmedTokenAndRefusesBlank()
        {
            var config = new EndPointConfig();
            Assert.True(config.IsEndPointRegistrationRequired);

            // A whitespace-only token must fail and leave the endpoint still unregistered, so a
            // refused token changes no state.
            Assert.ThrowsAny<Exception>(() => config.RegisterToken("   ", null));
            Assert.True(config.IsEndPointRegistrationRequired);

            // A token padded with spaces succeeds where the blank one failed. The messaging user
            // name must then contain the endpoint id.
            config.RegisterToken("  token-1  ", null);
            Assert.False(config.IsEndPointRegistrationRequired);
            Assert.Contains(config.EndPointId, config.MessagingEndPointUserName);
            Assert.False(string.IsNullOrEmpty(config.MessagingEndPointUserPassword));
        }

        [Fact]
        public void Properties_NeedRegistrationThenReadBack()
        {
            var config = new EndPointConfig();
            // Setting a property before RegisterToken must throw.
            Assert.ThrowsAny<Exception>(() => config.RegisterProperty("color", "red"));

            config.RegisterToken("token-1", null);
            config.RegisterProperty("color", "red");
            config.RegisterProperty("size", "L");

            Assert.Equal("red", config.GetRegisteredProperty("color"));
            Assert.Equal("L", config.GetRegisteredProperty("size"));
            // A name that was never set reads back as null rather than throwing.
            Assert.Null(config.GetRegisteredProperty("unknown"));
        }

        [Fact]
        public void Types_ListRuntimeTypesAndMakeConfigsOfThatType()
        {
            var types = new EndPointConfig().Environments.Types.ToList();

            // The order is fixed: SQL, then FILE. A config made from the second type must carry
            // type FILE.
            Assert.Equal(new[] { "SQL", "FILE" }, types.Select(t => t.Type));
            Assert.Equal("FILE", types[1].NewOnPremisesConfig().Type);
        }

        [Fact]
        public void Configs_SaveListRenameAndRemove()
        {
            var configs = new EndPointConfig().Environments.Configs;
            var config = configs.New("SQL");
            config.Name = "main";
            config.Description = "main database";
            config.Save();

            var listed = Assert.Single(configs);
            Assert.Equal(config.Id, listed.Id);
            Assert.Equal("main", listed.Name);
            Assert.Equal("main database", listed.Description);
            Assert.Equal("SQL", listed.Type);
            Assert.Equal(config.Config.ToXml(), listed.Config.ToXml());

            listed.Name = "renamed";
            listed.Save();
            Assert.Equal("renamed", Assert.Single(configs).Name);

            listed.Remove();
            Assert.Empty(configs);
        }

        [Fact]
        public void Configs_RefuseUnknownTypeAndBlankId()
        {
            var configs = new EndPointConfig().Environments.Configs;

            // An unknown type must fail at Save with KeyNotFoundException and store nothing. A
            // whitespace Id is refused as soon as it is assigned.
            Assert.Throws<KeyNotFoundException>(() => configs.New("MAIL").Save());
            Assert.Empty(configs);
            Assert.Throws<ArgumentException>(() => configs.New("SQL").Id = " ");
        }
    }
}
