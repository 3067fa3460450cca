/*
 * Builds the list of the two player-state migrations, then sorts it by the migrations' own
 * comparison, so the order they are added in does not set the order returned.
 */
using System;
using System.Collections.Generic;

namespace DorlaRia{
    public static class PlayerStateMigrations {
        public static List<BaseMigration> CreateCurrentMigrations()
        {
            List<BaseMigration> migrations = new List<BaseMigration>();

            migrations.Add (new PSMigration1to2());
            migrations.Add (new PSMigration2to3());

            migrations.Sort();
            return migrations;
        }
    }
}
