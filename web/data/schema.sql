-- The demo database that start.sh loads into MariaDB: tables with rows and the routines the demo atoms call.
CREATE DATABASE IF NOT EXISTS demo;
CREATE USER IF NOT EXISTS 'demo'@'localhost' IDENTIFIED BY 'demo';
CREATE USER IF NOT EXISTS 'demo'@'127.0.0.1' IDENTIFIED BY 'demo';
GRANT ALL ON demo.* TO 'demo'@'localhost';
GRANT ALL ON demo.* TO 'demo'@'127.0.0.1';
USE demo;

DROP TABLE IF EXISTS products;
CREATE TABLE products (id INT PRIMARY KEY, name VARCHAR(50) NOT NULL, category VARCHAR(20) NOT NULL, price DECIMAL(8,2) NOT NULL);
INSERT INTO products VALUES (1, 'Apple', 'fruit', 1.20), (2, 'Pear', 'fruit', 0.90), (3, 'Plum', 'fruit', 2.50),
  (4, 'Baguette', 'bread', 2.10), (5, 'Rye', 'bread', 3.40);

DROP TABLE IF EXISTS orders;
CREATE TABLE orders (id INT AUTO_INCREMENT PRIMARY KEY, product VARCHAR(50) NOT NULL, quantity INT NOT NULL);

DROP TABLE IF EXISTS closed_categories;
CREATE TABLE closed_categories (category VARCHAR(20) PRIMARY KEY);
INSERT INTO closed_categories VALUES ('bread');

DELIMITER //
DROP PROCEDURE IF EXISTS GetProducts //
CREATE PROCEDURE GetProducts(IN category VARCHAR(20), OUT total INT)
BEGIN
  SELECT p.id, p.name, p.price FROM products p WHERE p.category = category ORDER BY p.id;
  SELECT COUNT(*) INTO total FROM products p WHERE p.category = category;
END //
DROP FUNCTION IF EXISTS CheckCategory //
CREATE FUNCTION CheckCategory(Parameter1 VARCHAR(20)) RETURNS INT
BEGIN
  RETURN IF(EXISTS(SELECT 1 FROM products WHERE category = Parameter1), 0, 1);
END //
DROP PROCEDURE IF EXISTS CategoryOpen //
CREATE PROCEDURE CategoryOpen(IN category VARCHAR(20))
BEGIN
  SELECT IF(EXISTS(SELECT 1 FROM closed_categories c WHERE c.category = category), 0, 1);
END //
DROP FUNCTION IF EXISTS CategoryClosed //
CREATE FUNCTION CategoryClosed(Parameter1 VARCHAR(20)) RETURNS INT
BEGIN
  RETURN IF(EXISTS(SELECT 1 FROM closed_categories WHERE category = Parameter1), 1, 0);
END //
DROP PROCEDURE IF EXISTS ProductExists //
CREATE PROCEDURE ProductExists(IN product VARCHAR(50))
BEGIN
  SELECT IF(EXISTS(SELECT 1 FROM products p WHERE p.name = product), 1, 0);
END //
DROP PROCEDURE IF EXISTS Greet //
CREATE PROCEDURE Greet(IN who VARCHAR(20), OUT greeting VARCHAR(40), OUT letters INT)
BEGIN
  SET greeting = CONCAT('Hello ', who);
  SET letters = CHAR_LENGTH(who);
END //
DELIMITER ;
