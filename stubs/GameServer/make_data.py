#!/usr/bin/env python3
"""Makes the binary data files of this project: the packed database, the two string tables and
the textures.

Run from anywhere: python3 stubs/GameServer/make_data.py
Writes data/file/Common/Database/database_00000001.bytes and
data/file/Common/Message/english/message_common_00000001.bytes beside this script (the file
server's files), data/file/Common/Texture/chao/400000.png and
data/file/Common/Texture/character/300000.png (the art of chao 400000 and the menu picture of
character 300000; the pictures of items 120000 to 120002 in Texture/item and of red star rings
910000 and of ten of them, 910001, in Texture/other: blank images, as no art comes with this
project), src/Resources/Message/english/message_inApk.bytes (the table shipped in the
application), and the blank background textures of the four times of day (src/Resources/BGTex)
and ring textures (src/Resources/Gameplay) that the run loads. The
tables are little-endian (the PNG big-endian, as its format says); texts are UTF-16, their
lengths counted in bytes.
"""
import os
import struct
import zlib

HERE = os.path.dirname(os.path.abspath(__file__))
ROOT = os.path.dirname(os.path.dirname(HERE))


def i32(*values):
    return b"".join(struct.pack("<i", v) for v in values)


def i16(*values):
    return b"".join(struct.pack("<h", v) for v in values)


def text16(text, extra=b""):
    data = text.encode("utf-16-le") + extra
    return i16(len(data)) + data


# Each table: its name in the pack's directory and its records, as the DbCtr* classes read them.
TABLES = {
    # id, paramType, 5 reserved
    "ability": [i32(800000 + n, n % 2, 0, 0, 0, 0, 0) for n in range(3)],
    # id, Int16 level, 19 contents
    "ability_level": [i32(800000 + n) + i16(level) + i32(*[level * 10] * 19)
                      for n in range(3) for level in (1, 2)],
    # id, open and close dates, ability and power-up lists, 7 days, 4 background times, 7 reserved
    "chao": [i32(400000 + n, 1704067200, 2000000000) + text16("800001_1") + text16("800002_1")
             + i32(*[-1] * 7) + i32(*[-1] * 4) + i32(*[0] * 7) for n in range(2)],
    # id, open and close dates, 10 reserved
    "character": [i32(300000 + n, 1704067200, 2000000000, *[0] * 10) for n in range(2)],
    # id, Int16 level, score and ring bonus, ability list, badge list
    "character_level": [i32(300000 + n) + i16(level) + i32(level * 5, level * 2)
                        + text16("800000_%d" % level) + text16("140000_1")
                        for n, top in ((0, 5), (1, 3)) for level in range(1, top + 1)],
    # id, Int16 period, Int16 type, needs, 5 reserved
    "daily_mission": [i32(1000 + n) + i16(1, n) + i32(100 * (n + 1), 0, 0, 0, 0, 0) for n in range(3)],
    # thirty tuning values, each times 1000
    "game": [i32(*[int(v * 1000) for v in (
        10, 10, 1, 0.5, 8, 10, 100, 150, 200, 1, 5, 60, 0.25, 2, 12, 24, 0.1, 500, 300, 100,
        1.5, 1.5, 20, 30, 5, 100, 200, 300, 400, 0.2)])],
    # id, ability id, ability level, 10 reserved
    "item": [i32(120000 + n, 800000 + n, 1, *[0] * 10) for n in range(3)],
    # Int16 size of the name and its two-byte end, name, 9 flags, 8 reserved
    "reduction_device": [text16(name, b"\0\0") + i32(*flags) + i32(*[0] * 8)
                         for name, flags in (("Score", [1] * 9), ("Rings", [1, 0] * 4 + [1]))],
    # id, 9 one-byte cells (upper, middle, lower rows), 3 padding bytes
    "road_pattern": [i32(1 + n) + bytes(cells) + b"\0\0\0"
                     for n, cells in enumerate(([0, 1, 0, 1, 2, 1, 0, 1, 0], [1, 1, 1, 0, 0, 0, 2, 2, 2]))],
    # id, ring count
    "spring_ring": [i32(1 + n, 10 * (n + 1)) for n in range(3)],
    # Int16 stage, six Int16 odds in the order of SpringTV.Type; more than 11 stages, as the loop
    # from stage 11 on needs
    "stage_change": [i16(stage, 20, 20, 20, 10, 15, 15) for stage in range(13)],
}


def pack(tables):
    head = i32(len(tables))
    directory_size = len(head) + sum(2 + len(name.encode("utf-16-le")) + 8 for name in tables)
    directory, body = b"", b""
    for name, records in tables.items():
        data = b"".join(records)
        directory += text16(name) + i32(directory_size + len(body), len(data))
        body += data
    return head + directory + body


def string_table(entries):
    """Int32 count, 12 unused bytes, then per entry text start and size and label start and size."""
    records, texts = b"", b""
    start = 16 + 16 * len(entries)
    for label, text in entries:
        t, l = text.encode("utf-16-le"), label.encode("utf-16-le")
        records += i32(start + len(texts), len(t), start + len(texts) + len(t), len(l))
        texts += t + l
    return i32(len(entries), 0, 0, 0) + records + texts


# The texts shipped in the application: what shows before the common table has downloaded.
IN_APK = [
    ("MAINTENANCE", "The server is under maintenance."),
    ("ERROR_TIMEOVER", "The server took too long to answer."),
    ("ERROR_ACCOUNT", "This account cannot be used."),
    ("ERROR_ACCOUNT_CHANGE", "The account has changed."),
    ("ERROR_RELOAD", "Please try again."),
    ("ERROR_RESET", "The game will restart."),
]

COMMON = [
    ("ABILITY_800001", "Rings +{0}"),
    ("ABILITY_800002", "Score +{0}"),
    ("BOOST_COUNT", "{0} x{1}"),
    ("CHAO_INFO_INVITE", "Invite {0} friends to get this chao."),
    ("DAILYCHALLENGE_BONUS_CONTINUE", " left"),
    ("DAILYCHALLENGE_BONUS_LEFT_DAY", "{0} days {1} hours left"),
    ("DAILYCHALLENGE_BONUS_LEFT_HOUR", "{0} hours {1} minutes left"),
    ("DAILYCHALLENGE_BONUS_LEFT_MINUTE", "{0} minutes {1} seconds left"),
    ("DIALOG_FRIEND_MESSAGE_CONFIRM_SEND_BODY", "Send energy to this friend?"),
    ("DIALOG_GET_REWARD", "You got {0} x{1}."),
    ("DIALOG_NICKNAME", "Choose a nickname."),
    ("DIALOG_REQUEST_ENERGY", "Energy requested."),
    ("FRIEND_ADD_REWARD", "Reward: {0} x{1}"),
    ("ITEM_120000", "Magnet"),
    ("ITEM_120001", "Shield"),
    ("ITEM_120002", "Speed Up"),
    ("ITEM_400000", "Chao"),
    ("ITEM_400001", "Hero Chao"),
    ("ITEM_910000", "Red Star Rings"),
    ("ITEM_920000", "Energy"),
    ("LEGAL_MESSAGE_1", "Terms of use"),
    ("LEGAL_MESSAGE_2", "Privacy"),
    ("LETS_BOOST", "Boost your {0} x{1}!"),
    ("LINK_EBIZ_RULES", "http://127.0.0.1:8780/file/rules"),
    ("LINK_LEGAL1", "http://127.0.0.1:8780/file/legal"),
    ("LINK_NEWS", "http://127.0.0.1:8780/file/news"),
    ("LINK_TOP", "http://127.0.0.1:8780/file/top"),
    ("MESSAGE_ENERGY_BOOST", "Spend more energy for a boost."),
    ("NO_SELECT_BADGE", "No badge"),
    ("OPTIONS_OFF", "Off"),
    ("OPTIONS_ON", "On"),
    ("OPTIONS_PURCHASE", "Purchases"),
    ("OPTIONS_RECORD", "Records"),
    ("RANKING_RESET", "The ranking has been reset."),
    ("RANKING_WEEKLY_RANKING", "This week"),
    ("RANKING_WEEKLY_RANKING_BEFORE", "Last week"),
    ("RESULTS_RINGS", "Rings"),
    ("RESULTS_SCORE", "Score"),
    ("REVIEW_POPUP", "Enjoying the game? Please write a review."),
    ("REVIEW_URL_ANDROID", "http://127.0.0.1:8780/file/review"),
    ("SHOP_BONUS", "+{0}% bonus"),
    ("STAGE_1", "Stage 1"),
    ("STAGE_2", "Stage 2"),
    ("STAGE_3", "Stage 3"),
    ("STAGE_MORE", "Stage {0}"),
    ("STAR_RING_REWARD_RETURNING", "Welcome back! Here are red star rings for you."),
    ("STATS_LIFETIME_HEADER", "All runs"),
    ("STATS_SINGLERUN_HEADER", "Best run"),
    ("STATS_TIME_DAYS_HOURS", "{0} d {1} h"),
    ("STATS_TIME_MINUTES", "{0} min"),
    ("STATS_TIME_MINUTES_HOURS", "{0} h {1} min"),
    ("STORE_FREE", "Free"),
    ("STORE_NOT_ENOUGH_RINGS", "Not enough rings. Buy some?"),
    ("STORE_NOT_ENOUGH_RSR", "Not enough red star rings. Buy some?"),
    ("TALK_RANKUP", "{0} ranked up!"),
    ("TALK_TITLE", "News"),
    ("TIMELINE_TEXT1", "I am playing."),
    ("TIMELINE_TEXT2", "Join me."),
    ("TIMELINE_TITLE", "Timeline"),
    ("TUTORIAL_GAME_JUMP", "Swipe up to jump."),
    ("TUTORIAL_GAME_RINGS", "Collect rings as you run."),
    ("TUTORIAL_MENU00", "Welcome! Let's get started."),
    ("TUTORIAL_MENU01", "Spin the chao roulette to get a chao."),
    ("TUTORIAL_MENU02", "Pick items to take with you, then start the run."),
    ("TUTORIAL_MENU03", "You have enough rings to spin the chao roulette."),
    ("TUTORIAL_MENU04", "Invite friends to get rewards."),
    ("TUTORIAL_MENU05", "See how your friends did in the ranking."),
    ("TUTORIAL_MENU06", "Pick a character."),
    ("TUTORIAL_MENU07", "Spin to get a chao."),
    ("TUTORIAL_MENU08", "Set a chao to help you."),
    ("TUTORIAL_MENU09", "Daily missions give rewards every day."),
    ("TUTORIAL_MENU10", "Send energy to your friends."),
    ("TUTORIAL_MENU11", "Spin the item roulette. This spin is free."),
    ("TUTORIAL_MENU12", "Read your messages here."),
    ("TUTORIAL_MENU13", "Buy rings and red star rings in the shop."),
    ("TUTORIAL_MENU14", "Change your settings here."),
    ("TUTORIAL_MENU15", "Spin the chao roulette with your rings."),
    ("TUTORIAL_MENU16", "Look at your characters, your chao and the shop."),
    ("TUTORIAL_MENU17", "Level up a character with rings."),
    ("TUTORIAL_MENU18", "Power up a chao with rings."),
    ("TUTORIAL_MENU19", "The item roulette gives items for your runs."),
    ("WEEKLYRANK", "Rank {0} this week"),
    ("WEEKLYRANK_GET", "You got {0} x{1}."),
]


def png(width, height):
    """A blank RGBA PNG: signature, then the IHDR, IDAT and IEND chunks, each with its CRC."""
    def chunk(kind, data):
        return struct.pack(">I", len(data)) + kind + data + struct.pack(">I", zlib.crc32(kind + data))
    rows = b"".join(b"\0" + bytes(width * 4) for _ in range(height))
    return (b"\x89PNG\r\n\x1a\n" + chunk(b"IHDR", struct.pack(">IIBBBBB", width, height, 8, 6, 0, 0, 0))
            + chunk(b"IDAT", zlib.compress(rows)) + chunk(b"IEND", b""))


def write(path, data):
    os.makedirs(os.path.dirname(path), exist_ok=True)
    with open(path, "wb") as f:
        f.write(data)


if __name__ == "__main__":
    common = os.path.join(HERE, "data", "file", "Common")
    write(os.path.join(common, "Database", "database_00000001.bytes"), pack(TABLES))
    write(os.path.join(common, "Message", "english", "message_common_00000001.bytes"), string_table(COMMON))
    write(os.path.join(common, "Texture", "chao", "400000.png"), png(128, 96))
    write(os.path.join(common, "Texture", "character", "300000.png"), png(128, 128))
    for folder, art in (("item", 120000), ("item", 120001), ("item", 120002), ("other", 910000), ("other", 910001)):
        write(os.path.join(common, "Texture", folder, "%d.png" % art), png(64, 64))
    write(os.path.join(ROOT, "src", "Resources", "Message", "english", "message_inApk.bytes"), string_table(IN_APK))
    for name in ("ssh_skydome", "ssh_distant_scenics", "ssh_coral"):
        for time in range(1, 5):
            write(os.path.join(ROOT, "src", "Resources", "BGTex", "%s_%02d.png" % (name, time)), png(64, 64))
    for name in ("ring_perl_animated_01", "ring_perl_animated_01_sd"):
        write(os.path.join(ROOT, "src", "Resources", "Gameplay", name + ".png"), png(64, 64))
