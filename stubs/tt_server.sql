-- STAND-IN: the team server ("Tt services") is not rebuilt. A local MariaDB with this schema
-- stands in for it: only the tables and columns that the program's own SQL reads and writes.
-- No user or key is seeded; the program's "create ID" (Preferences) creates them.
-- Survey2021 is created by the surveys themselves (CREATE TABLE IF NOT EXISTS).
CREATE DATABASE IF NOT EXISTS teamtelemetry;
USE teamtelemetry;

-- Sign-in: the server issues ttId, the program the random ttKey (checkUserPW, GetUserList, checkUserStatus)
CREATE TABLE IF NOT EXISTS Users (
    ttId BIGINT NOT NULL AUTO_INCREMENT,
    ttKey VARCHAR(64) NOT NULL,
    dateCreated DATETIME NOT NULL,
    lastStart DATETIME NULL,
    appVersion VARCHAR(20) NULL,
    PRIMARY KEY (ttId)
) ENGINE=InnoDB;

-- The player's bests per session: online database (every onlineFrequence s) and hall of fame
-- (session end, hallOfFame = 1); the friend best reads the friends' rows at a track
CREATE TABLE IF NOT EXISTS LapTimes (
    ttId BIGINT NOT NULL,
    sessionUID BIGINT UNSIGNED NOT NULL,
    trackId INT NOT NULL,
    lapTime DOUBLE NOT NULL,
    s1 DOUBLE NOT NULL,
    s2 DOUBLE NOT NULL,
    s3 DOUBLE NOT NULL,
    hallOfFame TINYINT NOT NULL DEFAULT 0,
    dateEntered DATETIME NOT NULL,
    PRIMARY KEY (ttId, sessionUID),
    KEY trackId (trackId)
) ENGINE=InnoDB;

-- Multiplayer names (22 car slots) by session ID
CREATE TABLE IF NOT EXISTS MultiplayerNames (
    sessionId VARCHAR(64) NOT NULL,
    slot TINYINT NOT NULL,
    name VARCHAR(64) NOT NULL,
    nameLong VARCHAR(128) NOT NULL,
    ttId BIGINT NOT NULL,
    dateEntered DATETIME NOT NULL,
    PRIMARY KEY (sessionId, slot)
) ENGINE=InnoDB;
