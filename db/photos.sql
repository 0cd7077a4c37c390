/* photos.gdb, beside the main database (DataConnectionOCSAndPhoto swaps the file name). */
CREATE TABLE PHOTO (INDIVIDU INTEGER, PHOTO BLOB SUB_TYPE 0, DATE_HEURE TIMESTAMP);
COMMIT;
