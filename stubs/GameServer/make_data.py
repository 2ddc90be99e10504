#!/usr/bin/env python3
"""Makes the binary data files of this project: the packed database, the two string tables, the
textures and the asset bundles.

Run from anywhere: python3 stubs/GameServer/make_data.py
Writes data/file/Common/Database/database_00000001.bytes and
data/file/Common/Message/english/message_common_00000001.bytes beside this script (the file
server's files), blank pictures under data/file/Common/Texture (the art of chao, characters, items
and red star rings: no art comes with this project), the asset bundles under
data/file/Standalone/AssetBundle (the mileage map's land art among them), src/Resources/Message/english/message_inApk.bytes (the table
shipped in the application), src/Resources/AtlasTexture/Title_HD.png (the texture of the atlas
shipped in the application), and the blank background textures of the four times of day
(src/Resources/BGTex) and ring textures (src/Resources/Gameplay) that the run loads. The tables
are little-endian (the PNG big-endian, as its format says); texts are UTF-16, their lengths counted in bytes. An asset bundle, as the engine stand-in reads it,
is a zip of named assets: a .png is a texture, a .prefab an object with its parts and components,
one per line in the form of the Player's scene arguments (stubs/UnityEngine/Prefab.cs).
"""
import io
import os
import struct
import zipfile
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
                      for n in range(3) for level in (1, 2, 3)],
    # id, open and close dates, ability and power-up lists, 7 days, 4 background times, 7 reserved
    # (twelve chao: two pages of the chao list; the last closed in 2024, so the list leaves it out)
    "chao": [i32(400000 + n, 1704067200, 2000000000 if n < 11 else 1706745600) + text16("800001_1")
             + text16("800002_1") + i32(*[-1] * 7) + i32(*[-1] * 4) + i32(*[0] * 7) for n in range(12)],
    # id, open and close dates, 10 reserved; the third closed in 2024, so the menus hide it
    "character": [i32(300000 + n, 1704067200, close, *[0] * 10)
                  for n, close in ((0, 2000000000), (1, 2000000000), (2, 1710000000))],
    # id, Int16 level, score and ring bonus, ability list (ability_level pairs), badge list; each
    # character gets an ability, or a higher ability level, at some levels
    "character_level": [i32(300000 + n) + i16(level + 1) + i32((level + 1) * bonus[0], (level + 1) * bonus[1])
                        + text16(abilities) + text16("%d_1" % (140000 + n))
                        for n, bonus, levels in (
                            (0, (5, 2), ("800000_1", "800000_1", "800000_2", "800000_2_800001_1", "800000_3_800001_1")),
                            (1, (2, 5), ("800001_1", "800001_2", "800001_2_800002_1")),
                            (2, (5, 2), ("800002_1",)))
                        for level, abilities in enumerate(levels)],
    # id, Int16 period, Int16 type, needs, 5 reserved
    "daily_mission": [i32(1000 + n) + i16(1, n) + i32(100 * (n + 1), 0, 0, 0, 0, 0) for n in range(3)],
    # thirty tuning values, each times 1000
    "game": [i32(*[int(v * 1000) for v in (
        10, 10, 1, 0.5, 8, 10, 100, 150, 200, 1, 5, 60, 0.25, 2, 12, 24, 0.1, 500, 300, 100,
        1.5, 1.5, 20, 30, 5, 100, 200, 300, 400, 2)])],
    # id, ability id, ability level, 10 reserved: the items, the home page's boost items and the
    # characters' badges (type 14, one a character)
    "item": [i32(item, 800000 + n % 3, 1, *[0] * 10)
             for n, item in enumerate([120000, 120001, 120002, 100000, 100001, 100002] + list(range(110000, 110006))
                                      + list(range(140000, 140003)))],
    # Int16 size of the name and its two-byte end, name, 9 flags, 8 reserved
    "reduction_device": [text16(name, b"\0\0") + i32(*flags) + i32(*[0] * 8)
                         for name, flags in (("Score", [1] * 9), ("Rings", [1, 0] * 4 + [1]))],
    # id, 9 one-byte cells (upper, middle, lower rows), 3 padding bytes; 0 is a wall. From id 3 the
    # mileage map's roads: left-right, up-down, left-down, up-right, left-right-down
    "road_pattern": [i32(1 + n) + bytes(cells) + b"\0\0\0"
                     for n, cells in enumerate(([0, 1, 0, 1, 2, 1, 0, 1, 0], [1, 1, 1, 0, 0, 0, 2, 2, 2],
                                                [0, 0, 0, 1, 1, 1, 0, 0, 0], [0, 1, 0, 0, 1, 0, 0, 1, 0],
                                                [0, 0, 0, 1, 1, 0, 0, 1, 0], [0, 1, 0, 0, 1, 1, 0, 0, 0],
                                                [0, 0, 0, 1, 1, 1, 0, 1, 0]))],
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
    ("ERROR_NETWORK", "Could not connect. Check the network and try again."),
    ("DIALOG_FRIEND_MESSAGE_CONFIRM_SHARE_SCORE_BODY", "Share this on your timeline?"),
    ("DIALOG_SUCCESS_TIMELINE_BODY", "Shared on your timeline."),
    ("HINT_400000", "Chao follow you on every run and lend you their abilities."),
    ("HINT_400001", "A hero chao raises your score as you run."),
    ("HINT_400002", "Spin the chao wheel to find new chao."),
    ("HINT_400003", "Power up a chao to make its ability stronger."),
    ("LOADING_1", "Loading the data..."),
    ("LOADING_2", "Loading the art..."),
    ("LOADING_3", "Loading the sounds..."),
    ("LOADING_4", "Almost ready..."),
]

COMMON = [
    ("ABILITY_800000", "Speed +{0}"),
    ("ABILITY_800001", "Rings +{0}"),
    ("ABILITY_800002", "Score +{0}"),
    ("ABILITY_800010", "Rings +{0}%"),
    ("ACTIVITYFEED_CHAO", "I got a rare chao from the chao roulette!"),
    ("ACTIVITYFEED_JACKPOT", "I hit the jackpot on the item roulette!"),
    ("ALERT_00", "No spins left today. Come back tomorrow."),
    ("ATTENTION_TALK_OFF", "Turn on messages in the settings to invite friends."),
    ("BOOST_COUNT", "{0} x{1}"),
    ("CHAO_ALLMAX", "Every chao is at its top level, so the chao roulette has nothing to give."),
    ("CHAO_ALLMAX2", "The chao roulette has no chao to give right now."),
    ("CHAO_INFO_INVITE", "Invite {0} friends to get this chao."),
    ("CHAO_SET_RESET", "Remove"),
    ("CHARA_BADGE_GUIDE_TEXT", "Pick a character's badge to take on your run."),
    ("CHARACTER_ABILITY_RING_BONUS", "Ring bonus"),
    ("CHARACTER_ABILITY_SCORE_BONUS", "Score bonus"),
    ("CHARACTER_INFO_300001", "Unlock this runner with tokens or red star rings."),
    ("CHARACTER_INFO_300002", "Only for a limited time."),
    ("CHARACTER_USE", "Use"),
    ("COMEBACK_REWARD", "Welcome back! A present for you."),
    ("CONFIRM_TOKEN_EXCHANGE", "Give {0}and get {1}?"),
    ("DAILYCHALLENGE_BONUS_CONTINUE", "{0}"),
    ("DAILYCHALLENGE_BONUS_GET", "Daily challenge bonus"),
    ("DAILYCHALLENGE_BONUS_LEFT_DAY", "{0} days {1} hours left"),
    ("DAILYCHALLENGE_BONUS_LEFT_HOUR", "{0} hours {1} minutes left"),
    ("DAILYCHALLENGE_BONUS_LEFT_MINUTE", "{0} minutes {1} seconds left"),
    ("DAILYCHALLENGE_DIST_1", "Run {0} m in one run"),
    ("DAILYCHALLENGE_DIST_T", "Run {0} m today"),
    ("DAILYCHALLENGE_ENEMY_1", "Beat {0} enemies in one run"),
    ("DAILYCHALLENGE_ENEMY_T", "Beat {0} enemies today"),
    ("DAILYCHALLENGE_NOW", "{0} / {1}"),
    ("DAILYCHALLENGE_PEARL_1", "Pick up {0} pearls in one run"),
    ("DAILYCHALLENGE_PEARL_T", "Pick up {0} pearls today"),
    ("DAILYCHALLENGE_RING_1", "Get {0} rings in one run"),
    ("DAILYCHALLENGE_RING_T", "Get {0} rings today"),
    ("DAILYCHALLENGE_SCORE_1", "Score {0} in one run"),
    ("DAILYCHALLENGE_SCORE_T", "Score {0} today"),
    ("DAILYCHALLENGE_STAR_1", "Earn {0} gold stars in one run"),
    ("DAILYCHALLENGE_STAR_T", "Earn {0} gold stars today"),
    ("DIALOG_120000", "Magnet: draws nearby rings to you."),
    ("DIALOG_120001", "Shield: takes one hit for you."),
    ("DIALOG_120002", "Speed Up: run faster for a while."),
    ("DIALOG_210000", "Big: the wheel moves up to the big rank."),
    ("DIALOG_210001", "Super: the wheel moves up to the super rank."),
    ("DIALOG_210002", "Jackpot: win all the jackpot's rings."),
    ("DIALOG_900000", "Rings buy items and level up characters."),
    ("DIALOG_910000", "Red star rings buy spins and special items."),
    ("DIALOG_FRIEND_MESSAGE_CONFIRM_ACCEPT_BODY", "Send energy back to this friend."),
    ("DIALOG_FRIEND_MESSAGE_CONFIRM_REQUEST_BODY", "Ask this friend for energy?"),
    ("DIALOG_FRIEND_MESSAGE_CONFIRM_SEND_BODY", "Send energy to this friend?"),
    ("DIALOG_FRIEND_MESSAGE_CONFIRM_SHARE_RANK_BODY", "Tell this friend about your new rank?"),
    ("DIALOG_FRIEND_MESSAGE_CONFIRM_SHARE_SCORE_BODY", "Share this with your friends?"),
    ("DIALOG_GET_REWARD", "You got {0} x{1}."),
    ("DIALOG_GET_REWARD_ALL", "You got all your presents."),
    ("DIALOG_GET_REWARD_NOTALL", "Some presents could not be received."),
    ("DIALOG_GET_REWARD_NOTHING", "No present could be received."),
    ("DIALOG_GET_REWARD_RENTAL", "You got a lent chao for {0} hours. x{1}"),
    ("DIALOG_GIVE_ENERGY", "You sent energy to your friend."),
    ("DIALOG_LINE_INVITE_FRIEND_BODY", "Invite this friend? A message will be sent."),
    ("DIALOG_NICKNAME", "Choose a nickname."),
    ("DIALOG_REQUEST_ENERGY", "Ask this friend for energy?"),
    ("DIALOG_SUCCESS_MESSAGE_BODY", "Message sent."),
    ("DIALOG_SUCCESS_TIMELINE_BODY", "Shared on your timeline."),
    ("ENERGY_GET", "Energy got"),
    ("ENERGY_PURCHASE", "Energy bought"),
    ("FRIEND_ADD_REWARD", "Reward: {0} x{1}"),
    ("FRIEND_MESSAGE_ITEM_RECEIVED", "{0} sent you energy."),
    ("FRIEND_MESSAGE_ITEM_RECEIVED_ANDSEND", "{0} sent you energy and rings."),
    ("GAMEOVER_HINT_FALL", "[hint_fall]Jump before the edge to clear a gap."),
    ("GAMEOVER_HINT_NOJUMP", "[hint_jump]Tap to jump over what is in your way."),
    ("GAMEOVER_HINT_NORING", "[hint_ring]Hold on to a ring: a hit with none ends the run."),
    ("GAMEOVER_HINT_NOSPIN", "[hint_spin]Swipe down to roll under what hangs low."),
    ("GAMEOVER_HINT_NOTAP", "[hint_tap]Tap as you land on a spring to go higher."),
    ("GAMEOVER_HINT_NOTURN", "[hint_turn]Swipe to change lanes before a wall."),
    ("GAMEOVER_HINT_POT", "[hint_pot]Watch the course ahead and keep your rings."),
    ("GUIDE_TOKEN_EXCHANGE", "Exchange chao tokens for chao and items."),
    ("INVITE_RINGGET", "Invite to get {0} red star rings!"),
    ("ITEM_100000", "Head Start"),
    ("ITEM_100001", "Ring Boost"),
    ("ITEM_100002", "Score Boost"),
    ("ITEM_110000", "Spring"),
    ("ITEM_110001", "Double Jump"),
    ("ITEM_110002", "Slow Start"),
    ("ITEM_110003", "Combo"),
    ("ITEM_110004", "Ring Magnet"),
    ("ITEM_110005", "Barrier"),
    ("ITEM_120000", "Magnet"),
    ("ITEM_120001", "Shield"),
    ("ITEM_120002", "Speed Up"),
    ("ITEM_140000", "Runner Badge"),
    ("ITEM_140001", "Flyer Badge"),
    ("ITEM_140002", "Climber Badge"),
    ("ITEM_300000", "Runner"),
    ("ITEM_300001", "Flyer"),
    ("ITEM_300002", "Climber"),
    ("ITEM_220000", "Platinum Token"),
    ("ITEM_220001", "Gold Token"),
    ("ITEM_220002", "Silver Token"),
    ("ITEM_220003", "Copper Token"),
    ("ITEM_400000", "Chao"),
    ("ITEM_400001", "Hero Chao"),
    ("ITEM_400002", "Dark Chao"),
    ("ITEM_400003", "Pink Chao"),
    ("ITEM_400004", "Blue Chao"),
    ("ITEM_400005", "Green Chao"),
    ("ITEM_400006", "Gold Chao"),
    ("ITEM_400007", "Silver Chao"),
    ("ITEM_400008", "Ruby Chao"),
    ("ITEM_400009", "Star Chao"),
    ("ITEM_400010", "Moon Chao"),
    ("ITEM_400011", "Old Chao"),
    ("ITEM_900000", "Rings"),
    ("ITEM_910000", "Red Star Rings"),
    ("ITEM_920000", "Energy"),
    ("ITEM_EXP_900000", "Rings buy items and level up characters."),
    ("ITEM_EXP_910000", "Red star rings buy special items."),
    ("JACKPOT_DESCRIPTION", "Land on the jackpot to win all its rings."),
    ("LEGAL_MESSAGE_1", "Terms of use"),
    ("LEGAL_MESSAGE_2", "Privacy"),
    ("LETS_BOOST", "Boost your {0} x{1}!"),
    ("LINE_MESSAGE_REQUEST_ENERGY", "Please send me some energy!"),
    ("LINE_MESSAGE_REQUEST_ENERGY_SUB", "Energy request"),
    ("LINE_MESSAGE_SHARE_RANK", "I passed {0} with {1} points!"),
    ("LINE_MESSAGE_SHARE_RANK_BEAT_YOU", "I beat your score with {0} points!"),
    ("LINE_MESSAGE_SHARE_RANK_SUB", "New rank"),
    ("LINE_MESSAGE_SHARE_SCORE", "My new high score is {0}!"),
    ("LINE_MESSAGE_SHARE_SCORE_SUB", "New high score"),
    ("LINK_EBIZ_RULES", "http://127.0.0.1:8780/file/rules"),
    ("LINK_LEGAL1", "http://127.0.0.1:8780/file/legal"),
    ("LINK_NEWS", "http://127.0.0.1:8780/file/news"),
    ("LINK_TOP", "http://127.0.0.1:8780/file/top"),
    ("MESSAGE_ENERGY_BOOST", "Spend more energy for a boost."),
    ("MILEAGE_DISTANCE", "Total distance: "),
    ("MESSAGE_LOST", "This message has already been removed."),
    ("MESSAGE_TITLE_GET", "{0} sent you {1}."),
    ("MESSAGE_TITLE_RENTAL", "{0} lent you a chao."),
    ("MESSAGE_TITLE_SEND", "{0} asks you for {1}."),
    ("MILEAGE_BONUS", "{0} x{1}"),
    ("MILEAGE_HINT_1", "A bonus stretch lies ahead."),
    ("MILEAGE_MAP_LEFT", "{0} m to the next reward"),
    ("MISSION_11", "Run 500 m in one run"),
    ("MISSION_12", "Score 10,000 in one run"),
    ("MISSION_13", "Bank 100 rings in one run"),
    ("MISSION_21", "Run 1,000 m in one run"),
    ("MISSION_22", "Beat 10 enemies in one run"),
    ("MISSION_23", "Score 30,000 in one run"),
    ("MISSION_31", "Bank 300 rings in one run"),
    ("MISSION_32", "Run 2,000 m in one run"),
    ("MISSION_33", "Beat 30 enemies in one run"),
    ("MISSION_41", "Score 100,000 in one run"),
    ("MISSION_42", "Bank 500 rings in one run"),
    ("MISSION_43", "Run 3,000 m in one run"),
    ("MISSION_51", "Beat 60 enemies in one run"),
    ("MISSION_52", "Score 200,000 in one run"),
    ("MISSION_53", "Run 5,000 m in one run"),
    ("MISSION_TITLE_DISTANCE", "Distance"),
    ("MISSION_TITLE_ENEMIES", "Enemies"),
    ("MISSION_TITLE_RINGS", "Rings"),
    ("MISSION_TITLE_SCORE", "Score"),
    ("NEWS_DONTSHOW", "Don't show this again"),
    ("NO_RENTAL", "No chao of friends to rent. Invite a friend to get {1} x{0}!"),
    ("NO_SELECT_BADGE", "No badge"),
    ("OPTIONS_HELP", "Help"),
    ("OPTIONS_NEWS", "News"),
    ("OPTIONS_OFF", "Off"),
    ("OPTIONS_ON", "On"),
    ("OPTIONS_PURCHASE", "Purchases"),
    ("OPTIONS_RECORD", "Records"),
    ("RANKING_RESET", "The ranking has been reset."),
    ("RANKING_TIME_LEFT", "Spins left: "),
    ("RANKING_WEEKLY_RANKING", "This week"),
    ("RANKING_WEEKLY_RANKING_BEFORE", "Last week"),
    ("RESULTS_RINGS", "Rings"),
    ("RESULTS_SCORE", "Score"),
    ("RESULT_CHAO", "Chao ring bonus {0}%"),
    ("REVIEW_POPUP", "Enjoying the game? Please write a review."),
    ("REVIEW_URL_ANDROID", "http://127.0.0.1:8780/file/review"),
    ("RING_GET", "Rings got"),
    ("RING_PURCHASE", "Rings bought"),
    ("RSR_GET", "Red star rings got"),
    ("RSR_PURCHASE", "Red star rings bought"),
    ("SELECT", "Select"),
    ("SHOP_BONUS", "+{0}% bonus"),
    ("SONICHINT_JACKPOT", "Hit the jackpot on the item roulette to win a pile of rings!"),
    ("SONICHINT_ROULETTEMORE", "Finish the daily mission to get more free spins."),
    ("SPIN_BIG", "Big! The wheel moves up a rank."),
    ("SPIN_JACKPOT", "Jackpot! You won the jackpot's rings."),
    ("SPIN_SUPER", "Super! The wheel moves up to the top rank."),
    ("STAGE_1", "Stage 1"),
    ("STAGE_2", "Stage 2"),
    ("STAGE_3", "Stage 3"),
    ("STAGE_MORE", "Stage {0}"),
    ("STAR_RING_REWARD_RETURNING", "Welcome back! Here are red star rings for you."),
    ("STATS_BESTRUN", "Longest run"),
    ("STATS_BESTSCORE", "Best score"),
    ("STATS_ENEMIESKILLED", "Enemies defeated"),
    ("STATS_ENEMYCOMBO", "Longest enemy combo"),
    ("STATS_GAMEPLAYTIME", "Time played"),
    ("STATS_LIFETIME_HEADER", "All runs"),
    ("STATS_NUMBERRUNS", "Runs"),
    ("STATS_RINGSBANKED", "Rings banked"),
    ("STATS_RINGSTREAK", "Longest ring streak"),
    ("STATS_SINGLERUN_HEADER", "Best run"),
    ("STATS_TIME_DAYS_HOURS", "{0} d {1} h"),
    ("STATS_TIME_MINUTES", "{0} min"),
    ("STATS_TIME_MINUTES_HOURS", "{0} h {1} min"),
    ("STATS_TOTALDISTANCE", "Distance in all"),
    ("STATS_TOTALRINGS", "Rings in all"),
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
    ("UNDER_CHAO_CAMPAIGN", "Chao roulette campaign: spins cost less now!"),
    ("UNDER_DAIRYCHALLENGE_CAMPAIGN", "Campaign: a bigger bonus for now!"),
    ("WEEKLYRANK", "Rank {0}"),
    ("WEEKLYRANK_GET", "You got {0} x{1}."),
    ("WEEKLYRANK_MORE_FRIENDS", "Play with more friends to get the weekly rewards."),
]


def png(width, height):
    """A blank RGBA PNG: signature, then the IHDR, IDAT and IEND chunks, each with its CRC."""
    def chunk(kind, data):
        return struct.pack(">I", len(data)) + kind + data + struct.pack(">I", zlib.crc32(kind + data))
    rows = b"".join(b"\0" + bytes(width * 4) for _ in range(height))
    return (b"\x89PNG\r\n\x1a\n" + chunk(b"IHDR", struct.pack(">IIBBBBB", width, height, 8, 6, 0, 0, 0))
            + chunk(b"IDAT", zlib.compress(rows)) + chunk(b"IEND", b""))


def bundle(assets):
    """A zip of the named assets, dated alike so that the bytes do not change between runs."""
    data = io.BytesIO()
    with zipfile.ZipFile(data, "w", zipfile.ZIP_DEFLATED) as z:
        for name, content in assets:
            z.writestr(zipfile.ZipInfo(name, (2025, 1, 1, 0, 0, 0)), content)
    return data.getvalue()


def prefab(name, parts, components="Animation"):
    """A figure: the root with its components and each part, a renderer at a height."""
    lines = ["%s=%s" % (name, components)]
    for part, height in parts:
        lines += ["%s/%s=Renderer" % (name, part), "%s/%s:localPosition=0,%g,0" % (name, part, height)]
    return ("\n".join(lines) + "\n").encode("utf-8")


# The bundles of the file server, by their path under AssetBundle/: the textures, the characters
# (Eggman 0 to 3, a body and a head), the stage pieces packed by area and the 3D chao.
BUNDLES = {}
for texture in ("ssh_grass_01_d", "ssh_temple_01_d", "ssh_beach_01_d_01", "ssh_beach_01_d_02",
                "ssh_beach_01_d_03", "ssh_beach_01_d_04"):
    BUNDLES["Resource/Texture/%s" % texture] = [(texture + ".png", png(256, 128))]
for n in range(4):
    BUNDLES["Resource/Character/Eggman_%d" % n] = [
        ("Eggman_%d.prefab" % n, prefab("Eggman_%d" % n, (("Body", 1), ("Head", 2 + n * 0.5))))]
for area in ("Grass", "Temple", "Beach"):
    low = area.lower()
    BUNDLES["Resource/Gameplay/Track/SeasideHill/%s" % area] = [
        ("ssh_%s_straight.prefab" % low, prefab("ssh_%s_straight" % low, (("Floor", 0),), "BoxCollider")),
        ("ssh_%s_slope.prefab" % low, prefab("ssh_%s_slope" % low, (("Floor", 0), ("Top", 4)), "BoxCollider"))]
    BUNDLES["Resource/Gameplay/Obstacles/SeasideHill/%s" % area] = [
        ("ssh_%s_rock.prefab" % low, prefab("ssh_%s_rock" % low, (("Rock", 1),), "BoxCollider"))]
for chao in (420000, 420001):
    BUNDLES["Chao3D/%d" % chao] = [("%d.prefab" % chao, prefab(str(chao), (("Body", 0.5), ("Ears", 1))))]
BUNDLES["Resource/Atlas/Menu_HD"] = [("Menu_HD.png", png(512, 512))]
# the mileage map's land art
for land in (510101, 510102):
    BUNDLES["mileage_map/%d" % land] = [("%d.png" % land, png(384, 384))]

# The blank pictures of the file server, by their folder under Texture/, with their size: the chao,
# the characters and their thumbnails, the chao's thumbnails, the items, boost items, badges, the
# item roulette's tokens (big, super, jackpot) and the chao tokens, the rings, red star rings and
# energy of the presents, a notice's picture and the friends' avatars.
PICTURES = [
    ("chao", range(400000, 400004), (128, 96)),
    ("character", range(300000, 300003), (128, 128)),
    ("character_thumb", range(310000, 310003), (64, 64)),
    ("chao_thumb", range(410000, 410012), (64, 64)),
    ("item", [100000, 100001, 100002] + list(range(110000, 110006)) + [120000, 120001, 120002]
     + list(range(140000, 140003)) + list(range(210000, 210003)) + list(range(220000, 220004)), (64, 64)),
    ("other", [900000, 910000, 910001, 920000], (64, 64)),
    ("notice", [500001], (64, 64)),
    ("avatar", [10000002, 10000003, 20000001, 20000002], (32, 32)),
]


def write(path, data):
    os.makedirs(os.path.dirname(path), exist_ok=True)
    with open(path, "wb") as f:
        f.write(data)


if __name__ == "__main__":
    common = os.path.join(HERE, "data", "file", "Common")
    write(os.path.join(common, "Database", "database_00000001.bytes"), pack(TABLES))
    write(os.path.join(common, "Message", "english", "message_common_00000001.bytes"), string_table(COMMON))
    for folder, ids, size in PICTURES:
        for art in ids:
            write(os.path.join(common, "Texture", folder, "%d.png" % art), png(*size))
    write(os.path.join(ROOT, "src", "Resources", "Message", "english", "message_inApk.bytes"), string_table(IN_APK))
    write(os.path.join(ROOT, "src", "Resources", "AtlasTexture", "Title_HD.png"), png(256, 256))
    for path, assets in BUNDLES.items():
        write(os.path.join(HERE, "data", "file", "Standalone", "AssetBundle", path + ".assetbundle"), bundle(assets))
    for name in ("ssh_skydome", "ssh_distant_scenics", "ssh_coral"):
        for time in range(1, 5):
            write(os.path.join(ROOT, "src", "Resources", "BGTex", "%s_%02d.png" % (name, time)), png(64, 64))
    for name in ("ring_perl_animated_01", "ring_perl_animated_01_sd"):
        write(os.path.join(ROOT, "src", "Resources", "Gameplay", name + ".png"), png(64, 64))
